// Stand-in for UnityEngine.Resources: loads files under the Resources folder beside the program (src/Resources, copied
// at build); prefabs the host builds in code; a missing asset of a named type loads as a blank placeholder of that type.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        static readonly Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>();
        static readonly Dictionary<string, Type> byExtension = new Dictionary<string, Type>
        {
            { ".png", typeof(Texture2D) }, { ".jpg", typeof(Texture2D) }, { ".wav", typeof(AudioClip) }, { ".ogg", typeof(AudioClip) },
            { ".mat", typeof(Material) }, { ".prefab", typeof(GameObject) }, { ".ttf", typeof(Font) },
        };

        public static string Root = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources");

        // The host registers the prefabs the game loads by path; each Load gets the one asset it builds.
        public static void RegisterPrefab(string path, Func<GameObject> build) { prefabs[path] = build; loaded.Remove(path); }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type type)
        {
            if (loaded.TryGetValue(path, out Object cached) && type.IsInstanceOfType(cached)) return cached;
            Object asset = Find(path, type);
            if (asset != null) { asset.name = Path.GetFileName(path); loaded[path] = asset; }
            return asset;
        }

        static Object Find(string path, Type type)
        {
            if (prefabs.TryGetValue(path, out Func<GameObject> build))
            {
                return Engine.BuildAsset(build);
            }
            string file = FilePath(path);
            if (file != null)
            {
                Type fileType = byExtension.TryGetValue(Path.GetExtension(file).ToLowerInvariant(), out Type t) ? t : typeof(TextAsset);
                if (fileType == typeof(TextAsset) && (type == typeof(Object) || type == typeof(TextAsset)))
                    return new TextAsset(File.ReadAllBytes(file));
                if (type == typeof(Object)) type = fileType;
            }
            // An untyped load that finds nothing returns null and also logs a warning here; Unity
            // returns null silently.
            if (type == typeof(Object)) { Debug.LogWarning("Resources.Load: nothing at " + path); return null; }
            return Placeholder(type, path);
        }

        internal static Object Placeholder(Type type, string name)
        {
            if (type == typeof(GameObject)) return new GameObject(Path.GetFileName(name), true);
            return (Object)Activator.CreateInstance(type, true);
        }

        static string FilePath(string path)
        {
            string dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(dir)) return null;
            string name = Path.GetFileName(path);
            // A file also matches here when the path includes its extension, as "icons/gem.png",
            // where Unity's Resources.Load takes paths without extensions and finds nothing with
            // one.
            return Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileName(f) == name || Path.GetFileNameWithoutExtension(f) == name);
        }

        public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
        public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }
        public static Object[] LoadAll(string path, Type type)
        {
            string dir = Path.Combine(Root, path);
            if (!Directory.Exists(dir)) return new Object[0];
            return Directory.GetFiles(dir).Select(f => Load(Path.Combine(path, Path.GetFileNameWithoutExtension(f)).Replace('\\', '/'), type))
                .Where(o => o != null && type.IsInstanceOfType(o)).ToArray();
        }

        public static Object[] FindObjectsOfTypeAll(Type type) { return Engine.FindAll(type, true).Concat(loaded.Values.Where(type.IsInstanceOfType)).Distinct().ToArray(); }
        public static T[] FindObjectsOfTypeAll<T>() where T : Object { return FindObjectsOfTypeAll(typeof(T)).Cast<T>().ToArray(); }
    }

    public class TextAsset : Object
    {
        readonly byte[] data;
        public TextAsset() : this(new byte[0]) { }
        public TextAsset(string text) : this(Encoding.UTF8.GetBytes(text)) { }
        internal TextAsset(byte[] data) { this.data = data; }
        public byte[] bytes { get { return data; } }
        public string text { get { return new UTF8Encoding(false).GetString(data).TrimStart('\uFEFF'); } }
        public override string ToString() { return text; }
    }
}
