// Stand-in for UnityEngine.SkinnedMeshRenderer: a mesh with the bones that would bend it; BakeMesh copies the mesh as it
// stands (nothing animates the vertices here).
namespace UnityEngine
{
    public class SkinnedMeshRenderer : Renderer
    {
        Transform[] boneList = new Transform[0];

        public Mesh sharedMesh { get; set; }
        public Transform rootBone { get; set; }
        public bool updateWhenOffscreen { get; set; }
        public Transform[] bones { get { return (Transform[])boneList.Clone(); } set { boneList = (Transform[])(value ?? new Transform[0]).Clone(); } }

        internal override Bounds LocalBounds { get { return sharedMesh != null ? sharedMesh.bounds : new Bounds(); } }

        public void BakeMesh(Mesh mesh)
        {
            mesh.Clear();
            if (sharedMesh == null) return;
            mesh.vertices = sharedMesh.vertices;
            mesh.normals = sharedMesh.normals;
            mesh.tangents = sharedMesh.tangents;
            mesh.uv = sharedMesh.uv;
            mesh.colors = sharedMesh.colors;
            mesh.CopySubMeshes(sharedMesh);
            mesh.RecalculateBounds();
        }
    }
}
