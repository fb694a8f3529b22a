/*
 * The first frame T is held, this object is replaced by one physics object per triangle. Each
 * piece gets a one-triangle mesh, its submesh's material, a box collider and an explosion impulse,
 * and is destroyed after 5 to 10 seconds. The source renderer is hidden and the object destroyed.
 */
using UnityEngine;

public class SplitMeshIntoTriangles : MonoBehaviour
{
	private bool hasSplit;

	private void SplitMesh()
	{
		MeshFilter meshFilter = GetComponent<MeshFilter>();
		MeshRenderer meshRenderer = GetComponent<MeshRenderer>();
		Mesh mesh = meshFilter.mesh;
		Vector3[] vertices = mesh.vertices;
		Vector3[] normals = mesh.normals;
		Vector2[] uv = mesh.uv;
		for (int i = 0; i < mesh.subMeshCount; i++)
		{
			int[] indices = mesh.GetTriangles(i);
			for (int j = 0; j < indices.Length; j += 3)
			{
				Vector3[] triangleVertices = new Vector3[3];
				Vector3[] triangleNormals = new Vector3[3];
				Vector2[] triangleUvs = new Vector2[3];
				for (int k = 0; k < 3; k++)
				{
					// Each index reads the position, UV and normal arrays, so the mesh needs UVs
					// and normals for every vertex.
					int vertexIndex = indices[j + k];
					triangleVertices[k] = vertices[vertexIndex];
					triangleUvs[k] = uv[vertexIndex];
					triangleNormals[k] = normals[vertexIndex];
				}
				Mesh mesh2 = new Mesh();
				mesh2.vertices = triangleVertices;
				mesh2.normals = triangleNormals;
				mesh2.uv = triangleUvs;
				// The reversed second triangle adds a back face, so each piece renders from both
				// sides.
				mesh2.triangles = new int[6] { 0, 1, 2, 2, 1, 0 };
				GameObject piece = new GameObject("Triangle " + j / 3)
				{
					transform = 
					{
						position = base.transform.position,
						rotation = base.transform.rotation
					},
					layer = LayerMask.NameToLayer("Debris")
				};
				piece.AddComponent<MeshRenderer>().material = meshRenderer.materials[i];
				piece.AddComponent<MeshFilter>().mesh = mesh2;
				piece.AddComponent<BoxCollider>();
				// The impulse has force 1, comes from the original object's position and reaches a
				// radius of 30, with no upward modifier.
				piece.AddComponent<Rigidbody>().AddExplosionForce(1f, base.transform.position, 30f, 0f, ForceMode.Impulse);
				Object.Destroy(piece, 5f + Random.Range(0f, 5f));
			}
		}
		meshRenderer.enabled = false;
		Object.Destroy(base.gameObject);
	}

	private void Update()
	{
		if (!hasSplit && Input.GetKey(KeyCode.T))
		{
			SplitMesh();
			hasSplit = true;
		}
	}
}
