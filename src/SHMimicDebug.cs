/*
 * Gives a scene object a single reference to an SHMimicObject that can be assigned in the
 * inspector.
 */
using SHReplays;
using UnityEngine;

public class SHMimicDebug : MonoBehaviour
{
    public SHMimicObject MimicObject;
}
