using UnityEngine;

/// <summary>
/// Replaces this object's mesh with one physics object per triangle, each removed after five to ten
/// seconds.
/// </summary>
public class SplitMeshIntoTriangles : MonoBehaviour
{
	private bool hasSplit;

	private void SplitMesh()
	{
		MeshFilter component = GetComponent<MeshFilter>();
		MeshRenderer component2 = GetComponent<MeshRenderer>();
		// Reading .mesh gives this renderer its own mesh instance, so the shared asset is not
		// touched.
		Mesh mesh = component.mesh;
		Vector3[] vertices = mesh.vertices;
		Vector3[] normals = mesh.normals;
		Vector2[] uv = mesh.uv;
		for (int i = 0; i < mesh.subMeshCount; i++)
		{
			int[] indices = mesh.GetTriangles(i);
			for (int j = 0; j < indices.Length; j += 3)
			{
				Vector3[] array = new Vector3[3];
				Vector3[] array2 = new Vector3[3];
				Vector2[] array3 = new Vector2[3];
				for (int k = 0; k < 3; k++)
				{
					int num = indices[j + k];
					array[k] = vertices[num];
					// Assumes the mesh has uv and normals arrays as long as vertices; a mesh
					// missing either throws here.
					array3[k] = uv[num];
					array2[k] = normals[num];
				}
				Mesh mesh2 = new Mesh();
				mesh2.vertices = array;
				mesh2.normals = array2;
				mesh2.uv = array3;
				// Each triangle is listed in both windings so the loose piece shows from both
				// sides as it tumbles.
				mesh2.triangles = new int[6] { 0, 1, 2, 2, 1, 0 };
				GameObject obj = new GameObject("Triangle " + j / 3)
				{
					transform = 
					{
						position = base.transform.position,
						rotation = base.transform.rotation
					},
					layer = LayerMask.NameToLayer("Debris")
				};
				// Submesh i uses material i; a renderer with fewer materials than submeshes
				// throws.
				obj.AddComponent<MeshRenderer>().material = component2.materials[i];
				obj.AddComponent<MeshFilter>().mesh = mesh2;
				obj.AddComponent<BoxCollider>();
				obj.AddComponent<Rigidbody>().AddExplosionForce(1f, base.transform.position, 30f, 0f, ForceMode.Impulse);
				Object.Destroy(obj, 5f + Random.Range(0f, 5f));
			}
		}
		component2.enabled = false;
		Object.Destroy(base.gameObject);
	}

	private void Update()
	{
		// hasSplit stops a held key from splitting again before the object is destroyed.
		if (!hasSplit && Input.GetKey(KeyCode.T))
		{
			SplitMesh();
			hasSplit = true;
		}
	}
}
