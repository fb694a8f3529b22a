/*
 * Plain pair of a looked-at GameObject and its distance.
 */
using UnityEngine;

[AddComponentMenu("GALLARIX/Player/Player Actions")]
public class PlayerLookData
{
    public GameObject Object;
    public float Distance;
}
