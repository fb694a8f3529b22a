// Stand-in for Edelweiss.DecalSystem: projectors (boxes) that take the triangles of the meshes added under them, cut to
// the box, lifted along the projection by the mesh offset, and written into the decals renderer's mesh.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Edelweiss.DecalSystem
{
    public class UVRectangle
    {
        public string name = "";
    }

    public class DecalProjector
    {
        public Vector3 Position;
        public Quaternion Rotation;
        public Vector3 Scale;
        public float CullingAngle;
        public float MeshOffset;
        internal readonly List<Vector3> Vertices = new List<Vector3>(); // world space, three per triangle

        public DecalProjector(Vector3 position, Quaternion rotation, Vector3 scale, float cullingAngle, float meshOffset, int uv1RectangleIndex, int uv2RectangleIndex)
        {
            Position = position; Rotation = rotation; Scale = scale; CullingAngle = cullingAngle; MeshOffset = meshOffset;
        }

        // Projector space: the box is -0.5..0.5 on each axis; it projects down its y axis, onto
        // surfaces that face up it.
        internal Matrix4x4 ToWorld { get { return Matrix4x4.TRS(Position, Rotation, Scale); } }
    }

    public static class ProjectorRotationUtility
    {
        // A rotation whose y axis points along forward (out of the surface) and whose z axis leans toward upward.
        public static Quaternion ProjectorRotation(Vector3 forward, Vector3 upward)
        {
            Vector3 y = forward.normalized;
            Vector3 z = upward - y * Vector3.Dot(upward, y);
            if (z.sqrMagnitude < 1e-6f) z = Vector3.Cross(y, Vector3.right);
            return Quaternion.LookRotation(z, y);
        }
    }

    public class DecalsMesh
    {
        public readonly DS_Decals Decals;
        public readonly List<DecalProjector> Projectors = new List<DecalProjector>();

        public DecalsMesh(DS_Decals decals) { Decals = decals; }

        DecalProjector Active { get { return Projectors.Count > 0 ? Projectors[Projectors.Count - 1] : null; } }

        public void AddProjector(DecalProjector projector) { Projectors.Add(projector); }
        public void RemoveProjector(DecalProjector projector) { Projectors.Remove(projector); }

        // Takes the mesh's triangles whose normals lie within the culling angle of the projector's y axis.
        public void Add(Mesh mesh, Matrix4x4 worldToMesh, Matrix4x4 meshToWorld)
        {
            DecalProjector p = Active;
            if (p == null) return;
            Vector3[] v = mesh.vertices;
            int[] t = mesh.triangles;
            Vector3 towards = p.Rotation * Vector3.up;
            for (int i = 0; i + 2 < t.Length; i += 3)
            {
                Vector3 a = meshToWorld.MultiplyPoint3x4(v[t[i]]), b = meshToWorld.MultiplyPoint3x4(v[t[i + 1]]), c = meshToWorld.MultiplyPoint3x4(v[t[i + 2]]);
                Vector3 n = Vector3.Cross(b - a, c - a);
                if (n.sqrMagnitude > 0 && Mathf.Abs(Vector3.Angle(n, towards)) > p.CullingAngle) continue;
                p.Vertices.AddRange(new[] { a, b, c });
            }
        }

        // Lifts the active projector's vertices off the surface, up the projector's y axis.
        public void OffsetActiveProjectorVertices()
        {
            DecalProjector p = Active;
            if (p == null) return;
            Vector3 lift = p.Rotation * Vector3.up * p.MeshOffset;
            for (int i = 0; i < p.Vertices.Count; i++) p.Vertices[i] += lift;
        }
    }

    public class DecalsMeshCutter
    {
        // Cuts the active projector's triangles to its box, one box side at a time.
        public void CutDecalsPlanes(DecalsMesh decalsMesh)
        {
            if (decalsMesh.Projectors.Count == 0) return;
            DecalProjector p = decalsMesh.Projectors[decalsMesh.Projectors.Count - 1];
            Matrix4x4 toWorld = p.ToWorld, toBox = toWorld.inverse;
            var result = new List<Vector3>();
            for (int i = 0; i + 2 < p.Vertices.Count; i += 3)
            {
                var poly = new List<Vector3> { toBox.MultiplyPoint3x4(p.Vertices[i]), toBox.MultiplyPoint3x4(p.Vertices[i + 1]), toBox.MultiplyPoint3x4(p.Vertices[i + 2]) };
                for (int axis = 0; axis < 3 && poly.Count > 0; axis++)
                    foreach (float side in new[] { 1f, -1f }) poly = Clip(poly, axis, side);
                for (int k = 1; k + 1 < poly.Count; k++)
                    result.AddRange(new[] { poly[0], poly[k], poly[k + 1] }.Select(q => toWorld.MultiplyPoint3x4(q)));
            }
            p.Vertices.Clear();
            p.Vertices.AddRange(result);
        }

        // Keeps the part of the polygon where side * q[axis] <= 0.5.
        static List<Vector3> Clip(List<Vector3> poly, int axis, float side)
        {
            var o = new List<Vector3>();
            for (int i = 0; i < poly.Count; i++)
            {
                Vector3 a = poly[i], b = poly[(i + 1) % poly.Count];
                float da = side * a[axis] - 0.5f, db = side * b[axis] - 0.5f;
                if (da <= 0) o.Add(a);
                if ((da < 0 && db > 0) || (da > 0 && db < 0)) o.Add(Vector3.Lerp(a, b, da / (da - db)));
            }
            return o;
        }
    }

    public class DS_Decals : MonoBehaviour
    {
        public UVRectangle[] uvRectangles = new UVRectangle[0];
        List<MeshRenderer> renderers = new List<MeshRenderer>();

        // The renderers that show the decals; the first is made when first needed.
        public List<MeshRenderer> DecalsMeshRenderers
        {
            get
            {
                renderers.RemoveAll(r => r == null);
                if (renderers.Count == 0)
                {
                    var go = new GameObject("Decals Mesh Renderer");
                    go.transform.SetParent(transform, false);
                    go.AddComponent<MeshFilter>();
                    renderers.Add(go.AddComponent<MeshRenderer>());
                }
                return renderers;
            }
        }

        // Writes all projectors' triangles into the first renderer's mesh, in this object's space.
        public void UpdateDecalsMeshes(DecalsMesh decalsMesh)
        {
            Vector3[] v = decalsMesh.Projectors.SelectMany(p => p.Vertices).Select(q => transform.InverseTransformPoint(q)).ToArray();
            DecalsMeshRenderers[0].GetComponent<MeshFilter>().sharedMesh = new Mesh { name = "Decals", vertices = v, triangles = Enumerable.Range(0, v.Length).ToArray() };
        }
    }
}
