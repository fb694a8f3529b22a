/*
 * Marks a tunnel segment's ends with child objects; the properties read their current world
 * positions, which TunnelCreator uses to chain and recycle segments.
 */
using UnityEngine;


public class TunnelPart : MonoBehaviour
{
    public GameObject StartPoint;
    public GameObject EndPoint;
    public GameObject TunnelPrefab;
    [HideInInspector]
    public Vector3 StartPosition
    {
        get
        {
            return StartPoint.transform.position;
        }
    }
    [HideInInspector]
    public Vector3 EndPosition
    {
        get 
        {
            return EndPoint.transform.position;
        }
    }
}
