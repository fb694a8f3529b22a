// Stand-in for UnityStandardAssets.ImageEffects: the camera effects the game switches on and off; they draw nothing.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class Antialiasing : MonoBehaviour { }
    public class Bloom : MonoBehaviour { }
    public class DepthOfField : MonoBehaviour { }
}
