// Stand-in for UnityEngine.LayerMask: a bit per layer, and the project's layer names (Unity's built-in ones and the
// names the game asks for).
using System;

namespace UnityEngine
{
    public struct LayerMask
    {
        static readonly string[] names =
        {
            "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null,
            "Environment", "Enemies", "DeadEnemies", "Pickups", "Debris", "Glass", "Weapon", "Bullets",
            "Smashers", "ShootThroughEnvironment", "Props", "Player", "NoCollision", "KatanaPickup", "Hotswitchable", "Text",
        };

        public int value { get; set; }

        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int intVal) { return new LayerMask { value = intVal }; }

        public static int NameToLayer(string layerName) { return layerName == null ? -1 : Array.IndexOf(names, layerName); }
        /// <summary>
        /// A null array throws NullReferenceException here from the foreach, whereas Unity checks
        /// the array and throws ArgumentNullException.
        /// </summary>
        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
            {
                int layer = NameToLayer(n);
                if (layer >= 0) mask |= 1 << layer;
            }
            return mask;
        }
    }
}
