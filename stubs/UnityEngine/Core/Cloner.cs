// Object.Instantiate's copy, written for the stand-in: copies a game object tree with its components' serialized fields,
// pointing references inside the copied tree at their copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static GameObject CloneTree(GameObject original, Transform parent, Vector3? position, Quaternion? rotation, bool worldSpace)
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = null;
            Engine.Build(() =>
            {
                copy = CopyObjects(original, map);
                foreach (var pair in map)
                    if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
                if (parent != null) copy.transform.SetParent(parent, false);
                if (position.HasValue) { copy.transform.position = position.Value; copy.transform.rotation = rotation.Value; }
                else if (parent != null && worldSpace) { copy.transform.position = original.transform.position; copy.transform.rotation = original.transform.rotation; }
                copy.activeSelfFlag = false;
                copy.SetActive(original.activeSelf);
            });
            return copy;
        }

        static GameObject CopyObjects(GameObject original, Dictionary<Object, Object> map)
        {
            // Every copy, the root included, keeps the original's name; Unity's Instantiate names
            // the root copy with (Clone) added.
            var go = new GameObject(original.name) { tag = original.tag, layer = original.layer, isStatic = original.isStatic };
            go.activeSelfFlag = original.activeSelf;
            map[original] = go;
            map[original.transform] = go.transform;
            go.transform.CopyLocal(original.transform);
            foreach (Component c in original.components)
            {
                if (c is Transform || c.destroyed) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.owner = go;
                go.components.Add(n);
                map[c] = n;
            }
            foreach (Transform child in original.transform.children)
                CopyObjects(child.gameObject, map).transform.SetParent(go.transform, false);
            foreach (Component c in go.components) if (!(c is Transform)) Engine.ComponentAdded(c);
            return go;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            bool engineType = from.GetType().Assembly == typeof(Cloner).Assembly;
            for (Type t = from.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                bool engine = engineType || t.Assembly == typeof(Cloner).Assembly;
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    if (f.IsInitOnly || f.IsNotSerialized) continue;
                    if (!engine && !f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
                    f.SetValue(to, Copy(f.GetValue(from), map, engine));
                }
            }
            if (from is Behaviour b) ((Behaviour)to).enabled = b.enabled;
        }

        static object Copy(object value, Dictionary<Object, Object> map, bool shallow)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out Object m) ? m : o;
                case string _: return value;
                case Array a:
                    var arr = (Array)a.Clone();
                    // Elements go through with shallow set, so instances of serializable classes
                    // in arrays and lists are shared by original and copy; Unity's copy gives each
                    // its own instance.
                    for (int i = 0; i < arr.Length; i++) arr.SetValue(Copy(a.GetValue(i), map, true), i);
                    return arr;
                case IList l when value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var list = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in l) list.Add(Copy(item, map, true));
                    return list;
            }
            Type type = value.GetType();
            if (shallow || type.IsValueType || !type.IsSerializable || type.IsSubclassOf(typeof(Delegate))) return value;
            object copy = Activator.CreateInstance(type, true);
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Fields))
                    if (!f.IsNotSerialized) f.SetValue(copy, Copy(f.GetValue(value), map, false));
            return copy;
        }
    }
}
