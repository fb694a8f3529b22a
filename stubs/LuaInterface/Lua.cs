// Stand-in for LuaInterface (Lua, LuaFunction): hands on to the MoonSharp interpreter; C# objects set as globals are
// reachable from Lua (their public members), and a Lua function passed to C# arrives as a LuaFunction.
using System;
using System.IO;
using System.Linq;
using MoonSharp.Interpreter;
using MoonSharp.Interpreter.Interop;
using MoonSharp.Interpreter.Loaders;

namespace LuaInterface
{
    public class Lua
    {
        readonly Script script = new Script();

        public Lua()
        {
            script.Options.ScriptLoader = new FileSystemScriptLoader();
            script.Options.DebugPrint = text => UnityEngine.Debug.Log(text);
        }

        static Lua()
        {
            // MoonSharp takes the engine stand-in for Unity and reports on stdout that Unity's script loader is missing;
            // every Lua here loads files from disk instead.
            TextWriter stdout = Console.Out;
            Console.SetOut(TextWriter.Null);
            try { System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Script).TypeHandle); } finally { Console.SetOut(stdout); }
            UserData.RegistrationPolicy = InteropRegistrationPolicy.Automatic;
            Script.GlobalOptions.CustomConverters.SetScriptToClrCustomConversion(DataType.Function, typeof(LuaFunction), v => new LuaFunction(v.Function));
        }

        public object this[string fullPath]
        {
            get { return script.Globals[fullPath]; }
            set { script.Globals[fullPath] = value; }
        }

        public object[] DoFile(string fileName) { return Results(script.DoFile(fileName)); }

        internal static object[] Results(DynValue v)
        {
            if (v.Type == DataType.Void) return new object[0];
            return v.Type == DataType.Tuple ? v.Tuple.Select(x => x.ToObject()).ToArray() : new[] { v.ToObject() };
        }
    }

    public class LuaFunction
    {
        readonly Closure closure;
        internal LuaFunction(Closure closure) { this.closure = closure; }

        public object[] Call(params object[] args) { return Lua.Results(closure.Call(args)); }
    }
}
