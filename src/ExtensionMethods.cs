using UnityEngine;

namespace ExtensionMethods
{
    /// <summary>
    /// The older home of the layer helper, called by its full name; it does what
    /// GameObjectExtensions.SetLayerRecursively does.
    /// </summary>
    public static class ExtensionMethods
    {
        public static void SetLayerRecursively(GameObject gameObject, int layer)
        {
            gameObject.SetLayerRecursively(layer);
        }
    }
}
