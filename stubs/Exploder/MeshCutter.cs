// Stand-in for Exploder's mesh cutter (Exploder.MeshCutter, .Math): splits a mesh's triangles by a plane into the two
// sides, closing each cut with a fan around the cut's centre; a plane that misses the mesh cuts nothing (null list).
using System.Collections.Generic;
using UnityEngine;

namespace Exploder.MeshCutter.Math
{
    public struct Plane
    {
        public Vector3 Normal;
        public float Distance;

        public Plane(Vector3 normal, Vector3 point)
        {
            Normal = normal.normalized;
            Distance = -Vector3.Dot(Normal, point);
        }

        public float GetDistanceToPoint(Vector3 p) { return Vector3.Dot(Normal, p) + Distance; }
    }
}

namespace Exploder.MeshCutter
{
    public class CutterMesh
    {
        public Mesh mesh;
        public Vector3 centroid;
    }

    public class MeshCutter
    {
        // Buffer sizes of the library; the lists here grow as needed.
        public void Init(int maxVertices, int maxTriangles) { }

        // The plane is in world space; the mesh's vertices are in meshTransform's space.
        public void Cut(Mesh mesh, Transform meshTransform, Math.Plane plane, bool triangulateHoles, ref List<CutterMesh> meshes,
            Color crossSectionVertexColor, Vector4 crossSectionUV)
        {
            Vector3[] v = mesh.vertices;
            int[] t = mesh.triangles;
            var d = new float[v.Length];
            for (int i = 0; i < v.Length; i++) d[i] = plane.GetDistanceToPoint(meshTransform.TransformPoint(v[i]));
            var sides = new[] { new List<Vector3>(), new List<Vector3>() };
            var cut = new List<Vector3>();
            for (int i = 0; i + 2 < t.Length; i += 3)
            {
                int a = t[i], b = t[i + 1], c = t[i + 2];
                bool pa = d[a] >= 0, pb = d[b] >= 0, pc = d[c] >= 0;
                if (pa == pb && pb == pc) { sides[pa ? 0 : 1].AddRange(new[] { v[a], v[b], v[c] }); continue; }
                // Rotate so that a is the vertex alone on its side.
                if (pa == pb) { int x = a; a = c; c = b; b = x; }
                else if (pa == pc) { int x = a; a = b; b = c; c = x; }
                Vector3 ab = Vector3.Lerp(v[a], v[b], d[a] / (d[a] - d[b])), ac = Vector3.Lerp(v[a], v[c], d[a] / (d[a] - d[c]));
                List<Vector3> lone = sides[d[a] >= 0 ? 0 : 1], pair = sides[d[a] >= 0 ? 1 : 0];
                lone.AddRange(new[] { v[a], ab, ac });
                pair.AddRange(new[] { ab, v[b], v[c], ab, v[c], ac });
                cut.Add(ab); cut.Add(ac);
            }
            if (sides[0].Count == 0 || sides[1].Count == 0) { meshes = null; return; }
            if (triangulateHoles && cut.Count > 0)
            {
                Vector3 centre = Vector3.zero;
                foreach (Vector3 p in cut) centre += p;
                centre /= cut.Count;
                for (int i = 0; i < cut.Count; i += 2)
                {
                    sides[0].AddRange(new[] { centre, cut[i + 1], cut[i] });
                    sides[1].AddRange(new[] { centre, cut[i], cut[i + 1] });
                }
            }
            meshes = new List<CutterMesh>();
            foreach (List<Vector3> side in sides)
            {
                var tris = new int[side.Count];
                Vector3 centroid = Vector3.zero;
                for (int i = 0; i < tris.Length; i++) { tris[i] = i; centroid += side[i]; }
                var m = new Mesh { name = mesh.name, vertices = side.ToArray(), triangles = tris };
                meshes.Add(new CutterMesh { mesh = m, centroid = centroid / tris.Length });
            }
        }
    }
}
