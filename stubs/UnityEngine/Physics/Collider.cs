// Stand-in for UnityEngine.Collider and its shapes (Box, Sphere, Capsule, Mesh) and PhysicMaterial: each shape gives a
// local box; its world bounds (the axis-aligned box around it under the transform) are what physics tests.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public PhysicMaterial material;

        internal Collider() { Physics.Register(this); }

        // The shape's box in the object's own space.
        internal virtual Bounds LocalBox { get { return new Bounds(); } }

        /// <summary>
        /// This stub computes the box even when the collider is disabled or its object is inactive,
        /// whereas Unity gives an empty box in those cases.
        /// </summary>
        public virtual Bounds bounds
        {
            get
            {
                Bounds local = LocalBox;
                Matrix4x4 m = transform.localToWorldMatrix;
                Vector3 e = local.extents;
                var size = new Vector3(Mathf.Abs(m.m00) * e.x + Mathf.Abs(m.m01) * e.y + Mathf.Abs(m.m02) * e.z,
                    Mathf.Abs(m.m10) * e.x + Mathf.Abs(m.m11) * e.y + Mathf.Abs(m.m12) * e.z,
                    Mathf.Abs(m.m20) * e.x + Mathf.Abs(m.m21) * e.y + Mathf.Abs(m.m22) * e.z);
                return new Bounds(m.MultiplyPoint3x4(local.center), size * 2f);
            }
        }

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody rb = t.gameObject.GetComponent<Rigidbody>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        internal bool Live { get { return enabled && !destroyed && gameObject.activeInHierarchy; } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal override Bounds LocalBox { get { return new Bounds(center, size); } }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        internal override Bounds LocalBox { get { return new Bounds(center, Vector3.one * (2f * radius)); } }
        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
                return new Bounds(transform.TransformPoint(center), Vector3.one * (2f * r));
            }
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
        public int direction = 1;
        internal override Bounds LocalBox
        {
            get
            {
                Vector3 size = Vector3.one * (2f * radius);
                size[direction] = Mathf.Max(height, 2f * radius);
                return new Bounds(center, size);
            }
        }
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;
        public bool convex;
        internal override Bounds LocalBox { get { return sharedMesh != null ? sharedMesh.bounds : new Bounds(); } }
    }

    /// <summary>
    /// Holds no friction or bounciness settings, unlike Unity's PhysicMaterial, and nothing in this
    /// stub's physics reads the material.
    /// </summary>
    public class PhysicMaterial : Object { }
}
