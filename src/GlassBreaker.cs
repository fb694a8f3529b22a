using UnityEngine;

/// <summary>
/// Breaks a pane of glass that the object it sits on (a thrown item, a dead enemy's limb) flies
/// into.
/// </summary>
public class GlassBreaker : MonoBehaviour
{
    private void OnCollisionEnter(Collision col)
    {
        BreakGlass glass = col.gameObject.GetComponent<BreakGlass>();
        if (glass != null)
        {
            glass.Break();
            glass.InitRadialScattering(transform.position, col.relativeVelocity * -1);
        }
    }
}
