/*
 * Starts a Lua interpreter, exposes a LuaBinding to scripts as the global luabinding, runs the
 * named file from StreamingAssets, then calls back into Lua.
 */
using LuaInterface;
using UnityEngine;

public class LuaManager : MonoBehaviour {
    public string LuaFileToLoad = "";

    private Lua luaVirtualMachine;

    public void Start() {
        var luaBinding = new LuaBinding();
        luaVirtualMachine = new Lua();
        luaVirtualMachine["luabinding"] = luaBinding;
        luaVirtualMachine.DoFile(Application.streamingAssetsPath + "/" + LuaFileToLoad);

        // This runs after DoFile so the script has had its chance to bind a message function.
        luaBinding.MessageToLua();
    }
}
