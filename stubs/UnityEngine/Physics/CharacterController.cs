// Stand-in for UnityEngine.CharacterController: an upright capsule that Move carries through the world, stopping
// short of solid colliders (those without a rigidbody or with a kinematic one) and sliding along them.
using System.Collections.Generic;

namespace UnityEngine
{
    public class CharacterController : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;

        public Vector3 velocity { get; private set; }

        // The capsule stays upright whichever way the object turns.
        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.z));
                return new Bounds(transform.TransformPoint(center), new Vector3(2f * r, Mathf.Max(height * Mathf.Abs(s.y), 2f * r), 2f * r));
            }
        }

        public void Move(Vector3 motion)
        {
            var own = new List<Collider> { this };
            var solid = Physics.Solid(Physics.LiveBounds(), c => c.attachedRigidbody);
            solid.RemoveAll(p => p.Key.transform.IsChildOf(transform));
            Vector3 moved = Physics.Sweep(bounds, motion, reach => Physics.Blockers(solid, own, reach), new List<RaycastHit>());
            transform.position += moved;
            velocity = Time.deltaTime > 0f ? moved / Time.deltaTime : Vector3.zero;
        }
    }
}
