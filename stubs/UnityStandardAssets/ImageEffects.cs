// Stand-in for Unity's Standard Assets image effects: camera post-processing components that draw nothing here;
// they keep only being switched on and off.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class Bloom : MonoBehaviour { }

    public class DepthOfField : MonoBehaviour { }

    public class Antialiasing : MonoBehaviour { }
}
