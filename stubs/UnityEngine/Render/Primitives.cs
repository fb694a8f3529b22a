// Stand-in for the engine's built-in primitive meshes: GameObject.CreatePrimitive gives a MeshFilter with the shape's mesh (the
// engine's shapes and sizes, one mesh shared by every primitive of a type) and a MeshRenderer with the default material.
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class Engine
    {
        static readonly Dictionary<PrimitiveType, Mesh> primitiveMeshes = new Dictionary<PrimitiveType, Mesh>();
        static Material defaultMaterial;

        static partial void AddPrimitiveMesh(GameObject go, PrimitiveType type)
        {
            if (!primitiveMeshes.TryGetValue(type, out Mesh mesh)) primitiveMeshes[type] = mesh = PrimitiveMesh(type);
            go.AddComponent<MeshFilter>().sharedMesh = mesh;
            if (defaultMaterial == null) defaultMaterial = new Material(Shader.Find("Standard")) { name = "Default-Material" };
            go.AddComponent<MeshRenderer>().sharedMaterial = defaultMaterial;
        }

        static Mesh PrimitiveMesh(PrimitiveType type)
        {
            var b = new MeshBuilder();
            switch (type)
            {
                case PrimitiveType.Cube:
                    foreach (Vector3 n in new[] { Vector3.right, Vector3.left, Vector3.forward, Vector3.back })
                        b.Grid(n * 0.5f, n, Vector3.up, 1, 1f);
                    b.Grid(Vector3.up * 0.5f, Vector3.up, Vector3.forward, 1, 1f);
                    b.Grid(Vector3.down * 0.5f, Vector3.down, Vector3.back, 1, 1f);
                    break;
                case PrimitiveType.Plane: b.Grid(Vector3.zero, Vector3.up, Vector3.forward, 10, 10f); break;
                case PrimitiveType.Quad: b.Grid(Vector3.zero, Vector3.back, Vector3.up, 1, 1f); break;
                // The sphere here is built as 24 slices by 13 rings, so its vertex count and order
                // differ from Unity's built-in sphere mesh, though the radius of 0.5 is the same.
                case PrimitiveType.Sphere: b.Lathe(Arc(-90, 90, 0f)); break;
                case PrimitiveType.Capsule: b.Lathe(Arc(-90, 0, -0.5f)); b.Lathe(Arc(0, 90, 0.5f)); b.Lathe(new[] { P(0.5f, -0.5f, 1, 0), P(0.5f, 0.5f, 1, 0) }); break;
                case PrimitiveType.Cylinder:
                    b.Lathe(new[] { P(0.5f, -1f, 1, 0), P(0.5f, 1f, 1, 0) });
                    b.Lathe(new[] { P(0.5f, 1f, 0, 1), P(0f, 1f, 0, 1) });
                    b.Lathe(new[] { P(0f, -1f, 0, -1), P(0.5f, -1f, 0, -1) });
                    break;
            }
            Mesh mesh = b.Build();
            mesh.name = type.ToString();
            return mesh;
        }

        // Profile points of a surface of revolution about y: radius, height and the outward normal in the profile plane.
        static Vector4 P(float r, float y, float nr, float ny) { return new Vector4(r, y, nr, ny); }
        static Vector4[] Arc(int from, int to, float lift)
        {
            var pts = new List<Vector4>();
            for (int a = from; a <= to; a += 15)
            {
                float c = Mathf.Cos(a * Mathf.Deg2Rad), s = Mathf.Sin(a * Mathf.Deg2Rad);
                pts.Add(P(0.5f * c, 0.5f * s + lift, c, s));
            }
            return pts.ToArray();
        }

        // Collects vertices and clockwise (front-facing) triangles.
        sealed class MeshBuilder
        {
            readonly List<Vector3> verts = new List<Vector3>(), norms = new List<Vector3>();
            readonly List<Vector2> uvs = new List<Vector2>();
            readonly List<int> tris = new List<int>();

            void Quads(int columns, int rows, int first)
            {
                for (int j = 0; j < rows; j++)
                    for (int i = 0; i < columns; i++)
                    {
                        int ll = first + j * (columns + 1) + i, lr = ll + 1, ul = ll + columns + 1, ur = ul + 1;
                        tris.AddRange(new[] { ll, ul, ur, ll, ur, lr });
                    }
            }

            // A square of the given size facing along normal, cut into cells x cells.
            internal void Grid(Vector3 center, Vector3 normal, Vector3 up, int cells, float size)
            {
                Vector3 right = Vector3.Cross(up, -normal);
                int first = verts.Count;
                for (int j = 0; j <= cells; j++)
                    for (int i = 0; i <= cells; i++)
                    {
                        float u = (float)i / cells, v = (float)j / cells;
                        verts.Add(center + right * ((u - 0.5f) * size) + up * ((v - 0.5f) * size));
                        norms.Add(normal);
                        uvs.Add(new Vector2(u, v));
                    }
                Quads(cells, cells, first);
            }

            internal void Lathe(Vector4[] profile)
            {
                const int segments = 24;
                int first = verts.Count;
                for (int j = 0; j < profile.Length; j++)
                    for (int i = 0; i <= segments; i++)
                    {
                        float t = i * 2f * Mathf.PI / segments, c = Mathf.Cos(t), s = Mathf.Sin(t);
                        Vector4 p = profile[j];
                        verts.Add(new Vector3(p.x * c, p.y, p.x * s));
                        norms.Add(new Vector3(p.z * c, p.w, p.z * s).normalized);
                        uvs.Add(new Vector2((float)i / segments, (float)j / (profile.Length - 1)));
                    }
                Quads(segments, profile.Length - 1, first);
            }

            internal Mesh Build()
            {
                var m = new Mesh { vertices = verts.ToArray(), normals = norms.ToArray(), uv = uvs.ToArray() };
                m.triangles = tris.ToArray();
                return m;
            }
        }
    }
}
