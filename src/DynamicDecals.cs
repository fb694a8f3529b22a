/*
 * Spawns projected decals onto hit meshes through the Edelweiss decal system. Start instantiates
 * the decals prefab under this object, builds the mesh and cutter helpers, and groups UV
 * rectangles into decal variants per material name. SpawnDecal adds a projector at the contact,
 * picks a variant, projects the hit mesh, cuts and offsets it and pushes the result to the
 * renderers, evicting the oldest projector at the limit.
 */
using System.Collections.Generic;
using UnityEngine;
using Edelweiss.DecalSystem;

[AddComponentMenu("SUPERHOT/Other/Dynamic Decal System")]
public class DynamicDecals : MonoBehaviour {

    public GameObject decalsPrefab;

    private DS_Decals decals;

    private List<DecalProjector> decalProjectors = new List<DecalProjector>();
    private readonly Vector3 decalScale = new Vector3(0.2f, 2f, 0.2f);
    /// <summary>
    /// Compared against the int Count, so the 101st decal evicts the oldest projector before it is
    /// added.
    /// </summary>
    private const float decalProjectorLimit = 100f;
    private const float decalProjectorOffset = 0.5f;
    private const float cullingAngle = 90f;
    private const float meshOffset = 0.001f;

    private DecalsMesh decalsMesh;
    private DecalsMeshCutter decalsMeshCutter;

    /// <summary>
    /// Keys are UV-rectangle names minus their last character; for example, rectangles "Wood1" and
    /// "Wood2" at indices 0 and 1 both land under "Wood" as [0, 1].
    /// </summary>
    private Dictionary<string, List<int>> materialTable = new Dictionary<string, List<int>>();
    private int decalIndex;

    // Use this for initialization
    void Start() {
        GameObject obj = Instantiate(decalsPrefab) as GameObject;
        if (obj != null) {
            decals = obj.GetComponentInChildren<DS_Decals>();
            decals.transform.parent = transform;
            decals.transform.localPosition = Vector3.zero;
            decals.transform.localScale = Vector3.one;
        }

        if (decals == null) {
            Debug.LogError("The " + transform.parent.name + " does not contain a 'DS_Decals' instance!");
        } else {
            decalsMesh = new DecalsMesh(decals);
            decalsMeshCutter = new DecalsMeshCutter();
        }

        PrepareMaterialTable();
    }

    private void PrepareMaterialTable() {
        for (int i = 0; i < decals.uvRectangles.Length; i++) {
            string suffix = decals.uvRectangles[i].name.Substring(0, decals.uvRectangles[i].name.Length - 1);
            if (!materialTable.ContainsKey(suffix)) {
                List<int> newList = new List<int>();
                newList.Add(i);
                materialTable.Add(suffix, newList);
            } else {
                materialTable[suffix].Add(i);
            }
        }
    }

    public void SpawnDecal(string materialName, Collision collision, ContactPoint contact, Vector3 normal) {
        // The list is kept in spawn order, so removing index 0 drops the oldest decal from the
        // mesh first.
        if (decalProjectors.Count >= decalProjectorLimit) {
            DecalProjector oldProjector = decalProjectors[0];
            decalProjectors.RemoveAt(0);
            decalsMesh.RemoveProjector(oldProjector);
        }
        // The projector is set back by half of (normal - contact.normal); for example, with normal
        // zero and contact normal up, it sits 0.5 above the point and its rotation is built from
        // (0,-1,0).
        Vector3 atPosition = contact.point - (normal - contact.normal) * decalProjectorOffset;
        Quaternion projectorRotation = ProjectorRotationUtility.ProjectorRotation(normal - contact.normal, Vector3.up);
        Quaternion randomRotation = Quaternion.Euler(0f, Random.Range(0f, 360f), 0f);
        projectorRotation *= randomRotation;
        MeshCollider meshCollider = collision.gameObject.GetComponent<MeshCollider>();
        MeshFilter meshFilter = collision.gameObject.GetComponent<MeshFilter>();
        if (meshCollider != null || meshFilter != null) {
            // The MeshCollider's mesh is preferred when both components exist.
            Mesh m_Mesh = meshCollider != null ? meshCollider.sharedMesh : meshFilter.sharedMesh;
            if (m_Mesh != null) {
                // Unknown material names fall back to UV rectangle 0; otherwise the int
                // Random.Range, whose upper bound is excluded, picks any member of the group.
                decalIndex = materialTable.ContainsKey(materialName) ? materialTable[materialName][Random.Range(0, materialTable[materialName].Count)]  : 0;
                DecalProjector decalProjector = new DecalProjector(atPosition, projectorRotation, decalScale, cullingAngle, meshOffset, decalIndex, decalIndex);
                decalProjectors.Add(decalProjector);
                decalsMesh.AddProjector(decalProjector);
                
                Matrix4x4 worldToLocal = collision.gameObject.transform.worldToLocalMatrix; //Transforms position from world space into local space.
                Matrix4x4 localToWorld = collision.gameObject.transform.localToWorldMatrix; //Transforms position from local space into world space.
                decalsMesh.Add(m_Mesh, worldToLocal, localToWorld);
                
                // The mesh is cut against the projector planes before the vertices are offset and
                // before the renderers are updated.
                decalsMeshCutter.CutDecalsPlanes(decalsMesh);
                decalsMesh.OffsetActiveProjectorVertices();

                decals.UpdateDecalsMeshes(decalsMesh);
            }
        }
    }

    public void Disable() {
        decals.DecalsMeshRenderers[0].GetComponent<Renderer>().enabled = false;
    }
}
