// Stand-in for UnityEngine.Object: names, identity, destruction (at the end of the fixed step or frame), Instantiate and the Find* calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public partial class Object
    {
        static int nextId;
        int instanceId = ++nextId;
        string objectName;
        internal bool destroyed;

        public virtual string name { get { return objectName ?? ""; } set { objectName = value; } }
        public HideFlags hideFlags { get; set; }

        public int GetInstanceID() { return instanceId; }
        public override int GetHashCode() { return instanceId; }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && IsNull(this); }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            Engine.QueueDestroy(obj, t);
        }
        public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }
        /// <summary>
        /// The allowDestroyingAssets argument is ignored here, so any object is destroyed; Unity
        /// refuses to destroy an asset unless it is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (!IsNull(obj)) obj.DestroyNow();
        }
        internal virtual void DestroyNow() { destroyed = true; }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // A non-root object marks its whole root here, where Unity applies DontDestroyOnLoad
            // only to root game objects and warns about the others.
            if (go != null) go.transform.root.gameObject.keepOnLoad = true;
        }

        // Objects that are not game objects or components (materials, meshes, assets) are copied field by field.
        protected internal virtual Object CloneObject() { var c = (Object)MemberwiseClone(); c.RenewId(); return c; }
        internal void RenewId() { instanceId = ++nextId; }

        public static Object Instantiate(Object original) { return Clone(original, null, null, null, false); }
        public static Object Instantiate(Object original, Transform parent) { return Clone(original, null, null, parent, false); }
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) { return Clone(original, null, null, parent, instantiateInWorldSpace); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, position, rotation, null, true); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) { return Clone(original, position, rotation, parent, true); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null, null, null, false); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Clone(original, null, null, parent, false); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Clone(original, position, rotation, null, true); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Clone(original, position, rotation, parent, true); }

        static Object Clone(Object original, Vector3? position, Quaternion? rotation, Transform parent, bool worldSpace)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject go = original as GameObject ?? (original as Component)?.gameObject;
            if (go == null)
            {
                Object c = original.CloneObject();
                c.name = original.name + "(Clone)";
                return c;
            }
            GameObject copy = Cloner.CloneTree(go, parent, position, rotation, worldSpace);
            copy.name = go.name + "(Clone)";
            if (original is GameObject) return copy;
            int index = go.components.IndexOf((Component)original);
            return copy.components[index];
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
        // As the engine does, the array's element type is the type asked for (callers cast it: `as GameObject[]`).
        public static Object[] FindObjectsOfType(Type type)
        {
            Object[] found = Engine.FindAll(type, false).ToArray();
            var typed = (Object[])Array.CreateInstance(type, found.Length);
            Array.Copy(found, typed, found.Length);
            return typed;
        }
    }

    [Flags]
    public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }
}
