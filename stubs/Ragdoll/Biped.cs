// Stand-in for the ragdoll library the SimpleAI enemies use (Biped, MimicBodyPart): turning the ragdoll on hands the
// body's rigidbodies to physics (not kinematic); turning it off or getting up makes them kinematic again.
using UnityEngine;

public enum DisableRagdollMode { AllBody }

public class Biped : MonoBehaviour
{
    public Animator animator;

    void Awake()
    {
        if (animator == null) animator = GetComponentInChildren<Animator>();
    }

    public void EnableRagdoll() { SetKinematic(false); }
    public void DisableRagdoll(DisableRagdollMode mode) { SetKinematic(true); }
    public void GetUp() { DisableRagdoll(DisableRagdollMode.AllBody); }

    void SetKinematic(bool kinematic)
    {
        foreach (Rigidbody r in GetComponentsInChildren<Rigidbody>(true)) r.isKinematic = kinematic;
    }
}

// A bone of the animated body; target is its ragdoll counterpart.
public class MimicBodyPart : MonoBehaviour
{
    public Transform target;
}
