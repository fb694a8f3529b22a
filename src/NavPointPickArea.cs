using UnityEngine;
using UnityEngine.AI;

public class NavPointPickArea : MonoBehaviour
{
    public Vector3 Size = Vector3.one;
    public float Margin = 1f;

    public Vector3 GetRandomPoint()
    {
        // Unit-sphere samples are scaled by half of Size per axis, so points fall in an ellipsoid
        // inside the gizmo box.
        var original = Random.insideUnitSphere;
        original.x = original.x * Size.x * 0.5f + transform.position.x;
        original.y = original.y * Size.y * 0.5f + transform.position.y;
        original.z = original.z * Size.z * 0.5f + transform.position.z;
        NavMeshHit hit;
        // Snaps to the nearest navmesh point within Margin, using area mask 1. If no point is
        // found, the unsnapped sample is returned.
        if (NavMesh.SamplePosition(original, out hit, Margin, 1))
            original = hit.position;

        return original;
    }

    public void OnDrawGizmos()
    {
        Gizmos.color = new Color(0.75f, 0.75f, 0f);
        Gizmos.DrawWireCube(transform.position, Size);
    }
}
