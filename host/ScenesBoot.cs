// The boot scene (SettingsInit loads the save and settings, then the menu; LuaManager runs the Lua file shipped in
// StreamingAssets) and the menu scene (the terminal with the piOS menu on it, and its idle timer).
using UnityEngine;
using UnityEngine.SceneManagement;

public static partial class Scenes
{
    public const string Menu = "SHMenu";

    static partial void RegisterBoot()
    {
        SceneManager.Register(First, () =>
        {
            new GameObject("SettingsInit").AddComponent<SettingsInit>();
            new GameObject("Lua").AddComponent<LuaManager>().LuaFileToLoad = "hello.lua";
        });
        SceneManager.Register(Menu, () =>
        {
            var gui = new GameObject("SHGUI");
            gui.AddComponent<SHGUI>();
            gui.AddComponent<piOsMenu>();
            gui.AddComponent<AttractModeMenu>();
            var managers = new GameObject("Managers"); // the level launch resets the tutorial's knowledge
            managers.AddComponent<TutorialManager>();
            managers.AddComponent<GameplayModifiers>();
            managers.AddComponent<LevelSetup>(); // the menu's endless and challenge folders list its levels and challenges
            AddMenuApps();
        });
    }
}
