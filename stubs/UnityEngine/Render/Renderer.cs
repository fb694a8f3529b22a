// Stand-in for UnityEngine.Renderer and MeshRenderer: the materials an object is drawn with, its world bounds and
// whether a camera sees them; nothing is drawn.
using System.Linq;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] mats = new Material[0];

        public bool enabled { get; set; } = true;
        public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;
        public bool castShadows { get { return shadowCastingMode != ShadowCastingMode.Off; } set { shadowCastingMode = value ? ShadowCastingMode.On : ShadowCastingMode.Off; } }
        public bool receiveShadows { get; set; } = true;
        public bool useLightProbes { get; set; } = true;
        public int lightmapIndex { get; set; } = -1;
        public Vector4 lightmapScaleOffset { get; set; } = new Vector4(1, 1, 0, 0);

        public Material sharedMaterial
        {
            get { return mats.Length > 0 ? mats[0] : null; }
            set { if (mats.Length == 0) mats = new Material[1]; mats[0] = value; }
        }
        public Material[] sharedMaterials { get { return (Material[])mats.Clone(); } set { mats = (Material[])(value ?? new Material[0]).Clone(); } }

        // Reading material(s) gives this renderer its own copies of the shared materials, as the engine does.
        public Material material
        {
            get { return mats.Length > 0 ? Own(0) : null; }
            set { sharedMaterial = value; }
        }
        public Material[] materials
        {
            get { for (int i = 0; i < mats.Length; i++) Own(i); return (Material[])mats.Clone(); }
            set { sharedMaterials = value; }
        }

        Material Own(int i)
        {
            Material m = mats[i];
            if (m == null || m.holder == this) return m;
            mats[i] = new Material(m) { name = m.name + " (Instance)", holder = this };
            return mats[i];
        }

        internal virtual Bounds LocalBounds { get { return new Bounds(); } }

        // The local bounds carried into world space: the box around the eight transformed corners.
        public Bounds bounds
        {
            get
            {
                Bounds local = LocalBounds;
                Matrix4x4 m = transform.localToWorldMatrix;
                var b = new Bounds(m.MultiplyPoint3x4(local.center), Vector3.zero);
                for (int i = 0; i < 8; i++)
                {
                    Vector3 e = local.extents;
                    b.Encapsulate(m.MultiplyPoint3x4(local.center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
                }
                return b;
            }
        }

        // Seen when switched on, in an active object, and its bounds fall within an enabled camera's view.
        public bool isVisible
        {
            get { return enabled && gameObject.activeInHierarchy && Camera.allCameras.Any(c => c.Sees(bounds, gameObject.layer)); }
        }
    }

    public class MeshRenderer : Renderer
    {
        internal override Bounds LocalBounds
        {
            get { Mesh m = GetComponent<MeshFilter>()?.sharedMesh; return m != null ? m.bounds : new Bounds(); }
        }
    }
}
