using UnityEngine;

/// <summary>
/// A box (this object's transform: position, rotation, scale) inside which SHNavMesh gives tactical
/// probes Multiplier.
/// </summary>
public class BriraroAiTacticalBoostArea : MonoBehaviour
{
    public float Multiplier = 1f;

    public bool IsPointInsideArea(Vector3 point)
    {
        Vector3 p = transform.InverseTransformPoint(point);
        return Mathf.Abs(p.x) <= 0.5f && Mathf.Abs(p.y) <= 0.5f && Mathf.Abs(p.z) <= 0.5f;
    }
}
