// Stand-in for UnityEngine.Mesh: the vertex arrays and sub-mesh index lists it is given, with bounds computed from the vertices.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        Vector3[] verts = new Vector3[0];
        Vector3[] norms = new Vector3[0];
        Vector4[] tans = new Vector4[0];
        Vector2[] uv0 = new Vector2[0];
        Color[] cols = new Color[0];
        List<int[]> subMeshes = new List<int[]> { new int[0] };
        Bounds box;
        internal Component holder; // the filter or renderer this mesh is the own copy of

        public Mesh() { }

        public Vector3[] vertices { get { return (Vector3[])verts.Clone(); } set { verts = (Vector3[])(value ?? new Vector3[0]).Clone(); } }
        /// <summary>
        /// Arrays of any length are kept here, whatever the vertex count. Unity logs an error when
        /// normals, tangents, uv or colors are set with a length that does not match the vertices.
        /// </summary>
        public Vector3[] normals { get { return (Vector3[])norms.Clone(); } set { norms = (Vector3[])(value ?? new Vector3[0]).Clone(); } }
        public Vector4[] tangents { get { return (Vector4[])tans.Clone(); } set { tans = (Vector4[])(value ?? new Vector4[0]).Clone(); } }
        public Vector2[] uv { get { return (Vector2[])uv0.Clone(); } set { uv0 = (Vector2[])(value ?? new Vector2[0]).Clone(); } }
        public Color[] colors { get { return (Color[])cols.Clone(); } set { cols = (Color[])(value ?? new Color[0]).Clone(); } }
        public Color32[] colors32 { get { return cols.Select(c => (Color32)c).ToArray(); } set { cols = (value ?? new Color32[0]).Select(c => (Color)c).ToArray(); } }
        public int vertexCount { get { return verts.Length; } }
        public Bounds bounds { get { return box; } set { box = value; } }

        // All sub-meshes' triangles together; setting them makes a single sub-mesh.
        public int[] triangles
        {
            get { return subMeshes.SelectMany(s => s).ToArray(); }
            // Indices are not checked here. Unity rejects, with an error, a count that is not a
            // multiple of three or an index past the last vertex.
            set { subMeshes = new List<int[]> { (int[])(value ?? new int[0]).Clone() }; RecalculateBounds(); }
        }
        public int subMeshCount { get { return subMeshes.Count; } }
        public int[] GetTriangles(int submesh) { return (int[])subMeshes[submesh].Clone(); }
        public int[] GetIndices(int submesh) { return GetTriangles(submesh); }

        internal void CopySubMeshes(Mesh m) { subMeshes = m.subMeshes.Select(s => (int[])s.Clone()).ToList(); }

        public void RecalculateBounds()
        {
            if (verts.Length == 0) { box = new Bounds(); return; }
            Vector3 lo = verts[0], hi = verts[0];
            foreach (Vector3 v in verts) { lo = Vector3.Min(lo, v); hi = Vector3.Max(hi, v); }
            box = new Bounds((lo + hi) * 0.5f, hi - lo);
        }

        internal void Clear()
        {
            verts = new Vector3[0]; norms = new Vector3[0]; tans = new Vector4[0]; uv0 = new Vector2[0]; cols = new Color[0];
            subMeshes = new List<int[]> { new int[0] };
            box = new Bounds();
        }

        protected internal override Object CloneObject()
        {
            var m = (Mesh)base.CloneObject();
            m.subMeshes = subMeshes.Select(s => (int[])s.Clone()).ToList();
            m.holder = null;
            return m;
        }
    }
}
