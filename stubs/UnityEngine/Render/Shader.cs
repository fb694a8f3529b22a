// Stand-in for UnityEngine.Shader: shaders by name, property ids, and the global shader values and keywords kept in tables.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> byName = new Dictionary<string, Shader>();
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        internal static readonly Dictionary<int, float> globalFloats = new Dictionary<int, float>();
        internal static readonly Dictionary<int, Vector4> globalVectors = new Dictionary<int, Vector4>();
        internal static readonly HashSet<string> globalKeywords = new HashSet<string>();

        Shader() { }

        // Nothing compiles shaders here: every name finds a shader of that name, the same one each time.
        public static Shader Find(string name)
        {
            if (!byName.TryGetValue(name, out Shader s)) byName[name] = s = new Shader { name = name };
            return s;
        }

        public static int PropertyToID(string name)
        {
            if (!ids.TryGetValue(name, out int id)) ids[name] = id = ids.Count + 1;
            return id;
        }

        public static void SetGlobalFloat(string name, float value) { globalFloats[PropertyToID(name)] = value; }
        public static void SetGlobalFloat(int id, float value) { globalFloats[id] = value; }
        public static void SetGlobalColor(string name, Color value) { globalVectors[PropertyToID(name)] = value; }
        public static void SetGlobalColor(int id, Color value) { globalVectors[id] = value; }

        public static void EnableKeyword(string keyword) { globalKeywords.Add(keyword); }
        public static void DisableKeyword(string keyword) { globalKeywords.Remove(keyword); }
        public static void WarmupAllShaders() { }
    }
}
