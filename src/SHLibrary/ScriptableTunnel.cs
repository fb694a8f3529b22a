/*
 * Asset holding parallel string arrays of frames and colors. Count reports the frames length only
 * and ignores color.
 */
using UnityEngine;

namespace SHLibrary
{
    [CreateAssetMenu(fileName = "Tunnel 1", menuName = "Gallarix/Tunnel", order = 2)]
    public class ScriptableTunnel : ScriptableObject
    {
        public int Count
        {
            get
            {
                return frames.Length;
            }
        }
        [HideInInspector]
        public string[] frames;
        [HideInInspector]
        public string[] color;

    }
}
