// Stand-in for UnityEngine.Joint, FixedJoint, CharacterJoint and SoftJointLimit: after each physics step a joint keeps
// its body where it was, at its first step, relative to the connected body (or to the world when there is none); a
// fixed joint keeps the rotation too, a character joint lets the body turn.
namespace UnityEngine
{
    [RequireComponent(typeof(Rigidbody))]
    public class Joint : Component
    {
        Rigidbody connected, heldTo;
        bool held;
        Vector3 offset;
        Quaternion turn;

        public bool autoConfigureConnectedAnchor = true;
        public Rigidbody connectedBody { get { return connected; } set { connected = value; held = false; } }

        internal Joint() { Physics.Register(this); }

        internal virtual bool KeepsRotation { get { return true; } }

        internal void Hold()
        {
            Rigidbody body = GetComponent<Rigidbody>();
            if (body == null || body.isKinematic) { held = false; return; }
            Rigidbody to = connected != null ? connected : null;
            Vector3 basePos = to != null ? to.transform.position : Vector3.zero;
            Quaternion baseRot = to != null ? to.transform.rotation : Quaternion.identity;
            if (!held || !ReferenceEquals(heldTo, to))
            {
                held = true; heldTo = to;
                offset = Quaternion.Inverse(baseRot) * (transform.position - basePos);
                turn = Quaternion.Inverse(baseRot) * transform.rotation;
                return;
            }
            transform.position = basePos + baseRot * offset;
            if (KeepsRotation) transform.rotation = baseRot * turn;
            body.velocity = to != null ? to.velocity : Vector3.zero;
        }
    }

    public class FixedJoint : Joint { }

    public class CharacterJoint : Joint
    {
        public SoftJointLimit swing1Limit, swing2Limit, lowTwistLimit, highTwistLimit;
        internal override bool KeepsRotation { get { return false; } }
    }

    public struct SoftJointLimit
    {
        public float limit;
    }
}
