using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Helpers on transforms and game objects: finding children by name anywhere below, resetting a
/// local transform, setting a layer on a whole tree, and adding a component as a copy of another.
/// </summary>
public static class GameObjectExtensions
{
    public static Transform FindChildRecursive(this Transform parent, string name)
    {
        foreach (Transform child in parent)
        {
            if (child.name == name) return child;
            Transform found = child.FindChildRecursive(name);
            if (found != null) return found;
        }
        return null;
    }

    public static GameObject GetFirstChildByNameRecursive(this GameObject parent, string name)
    {
        Transform found = parent.transform.FindChildRecursive(name);
        return found != null ? found.gameObject : null;
    }

    public static void ResetLocalTransform(this Transform transform)
    {
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;
        transform.localScale = Vector3.one;
    }

    // The first component of the type on the object or below it, inactive ones included.
    public static Component FindComponent(this GameObject gameObject, Type type)
    {
        return gameObject.GetComponentInChildren(type, true);
    }

    public static void SetLayerRecursively(this GameObject gameObject, int layer)
    {
        gameObject.layer = layer;
        foreach (Transform child in gameObject.transform) child.gameObject.SetLayerRecursively(layer);
    }

    // Adds a component of the type and copies the source's fields into it (public and private, down to MonoBehaviour).
    public static T AddComponent<T>(this GameObject gameObject, T source) where T : Component
    {
        T copy = gameObject.AddComponent<T>();
        for (Type t = typeof(T); t != typeof(MonoBehaviour) && t != typeof(Component) && t != null; t = t.BaseType)
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                f.SetValue(copy, f.GetValue(source));
        return copy;
    }
}
