/*
 * Adds decals to environment meshes through a decal system held in static fields, so every
 * instance and both static spawn methods share one DS_Decals, mesh and cutter. Start instantiates
 * the prefab, builds that state and groups the decal rectangles by name. After that, each spawn
 * method finds environment colliders near a point, adds one projector per collider that has a
 * mesh, and rebuilds the decal meshes. Once the list holds 1000 projectors, each spawn call first
 * removes the oldest one.
 */
using System.Collections.Generic;
using UnityEngine;
using Edelweiss.DecalSystem;

/// <summary>
/// Uses Edelweiss package.
/// Put it on an object,
/// set the prefab to a valid one,
/// and SpawnDetalInFront() or SpawnRemoteDecal().
/// 
/// Open GenericMaterialTable in the prefab inspector to see decal material names.
/// </summary>
[AddComponentMenu("SUPERHOT/Other/Static Decal Manager")]
public class StaticDecals : MonoBehaviour {

    /// <summary>
    /// Prefab that contains a DS_Decals component.
    /// </summary>
    public GameObject decalsPrefab;
    static DS_Decals decals;
    const float decalProjectorLimit = 1000;
    /// <summary>
    /// Kept oldest first; index 0 is the one removed when the limit is reached.
    /// </summary>
    static List<DecalProjector> decalProjectors = new List<DecalProjector>();
    static DecalsMesh decalsMesh;
    static DecalsMeshCutter decalsMeshCutter;
    static readonly Vector3 decalScale = new Vector3(0.2f, 2f, 0.2f);
    const float decalProjectorOffset = 0.2f;
    const float cullingAngle = 90;
    const float meshOffset = 0.001f;
    /// <summary>
    /// Shared scratch value overwritten by each spawn; it only carries the chosen rectangle index
    /// into the new projector.
    /// </summary>
    static int decalIndex = 0;

    /// <summary>
    /// Maps a rectangle name without its final character to the indices of every rectangle sharing
    /// that name.
    /// </summary>
    static Dictionary<string, List<int>> materialTable = new Dictionary<string, List<int>>();


	// Use this for initialization
	void Start ()
	{
        // The instantiated copy holds the DS_Decals that all spawned decals are written into.
        GameObject decalsObj = Instantiate(decalsPrefab);

	    if (decalsObj != null)
	    {
            decals = decalsObj.GetComponentInChildren<DS_Decals>();
	    }
       
	    if (decals == null)
	    {
	        Debug.LogError("The 'decalsPrefab' does not contain a 'DS_Decals' instance!");
	    }
	    else
	    {
	        decalsMesh = new DecalsMesh(decals);
	        decalsMeshCutter = new DecalsMeshCutter();
	    }

	    PrepareMaterialTable();
	}


    static void PrepareMaterialTable()
    {
        for (int i = 0; i < decals.uvRectangles.Length; i++)
        {
            // Drops the last character so variants group together: rectangles named splatA and
            // splatB both map to splat, giving [0, 1] if they are the first two.
            string cleanName = decals.uvRectangles[i].name.Substring(0, decals.uvRectangles[i].name.Length - 1);

            if (!materialTable.ContainsKey(cleanName))
            {
                List<int> tempList = new List<int> { i };

                materialTable.Add(cleanName, tempList);
            }
            else
            {
                materialTable[cleanName].Add(i);
            }
        } 
    }

    public static void SpawnRemoteDecal(string materialName, Vector3 point, Vector3 normal, Vector3 wallNormal)
    {
        SpawnRemoteDecal(materialName, point, normal, wallNormal, decalScale);
    }

    public static void SpawnRemoteDecal(string materialName, Vector3 point, Vector3 normal, Vector3 wallNormal, Vector3 scale, float radius = 0.5f)
    {
        // Removes only the oldest projector per call, while the loop below can add one per
        // matching collider.
        if (decalProjectors.Count >= decalProjectorLimit)
        {
            DecalProjector projector = decalProjectors[0];
            decalProjectors.RemoveAt(0);
            decalsMesh.RemoveProjector(projector);
        }

        // Searches both environment layers, so surfaces that can be shot through also take decals.
        Collider[] aHitObjects = Physics.OverlapSphere(point, radius, 1 << LayerMask.NameToLayer("Environment") | 1 << LayerMask.NameToLayer("ShootThroughEnvironment"));

        for (int i = 0; i < aHitObjects.Length; i++)
        {
            // The offset uses the unnormalized difference: with wallNormal (0, 1, 0) and normal
            // (0, -1, 0) it is (0, 2, 0), so the projector sits 0.4 units below the point and
            // faces along that difference.
            Vector3 decalPosition = point - (wallNormal - normal) * decalProjectorOffset;
            Quaternion decalRotation = ProjectorRotationUtility.ProjectorRotation(wallNormal - normal, Vector3.up);

            MeshCollider col = aHitObjects[i].GetComponent<MeshCollider>();
            MeshFilter meshFilter = aHitObjects[i].GetComponent<MeshFilter>();
            if (col != null || meshFilter != null)
            {
                // The collider's mesh is preferred; the MeshFilter's mesh is used only when there
                // is no MeshCollider.
                Mesh mesh = col != null ? col.sharedMesh : meshFilter.sharedMesh;

                if (mesh != null)
                {
                    // Picks a random rectangle among those registered under the name; an unknown
                    // name falls back to rectangle 0.
                    decalIndex = materialTable.ContainsKey(materialName) ? materialTable[materialName][Random.Range(0, materialTable[materialName].Count)] : 0;
                    // Each matching collider gets its own projector at the same pose, and each one
                    // counts toward the limit.
                    DecalProjector projector = new DecalProjector(decalPosition, decalRotation, scale, cullingAngle, meshOffset, decalIndex, decalIndex);
                    decalProjectors.Add(projector);
                    decalsMesh.AddProjector(projector);

                    Matrix4x4 meshMatrixWorldToLocal = aHitObjects[i].transform.worldToLocalMatrix;
                    Matrix4x4 meshMatrixLocalToWorld = aHitObjects[i].transform.localToWorldMatrix;

                    // The mesh is added with both of its transform matrices, then cutting, vertex
                    // offset and the DS_Decals update run over the whole DecalsMesh each time.
                    decalsMesh.Add(mesh, meshMatrixWorldToLocal, meshMatrixLocalToWorld);

                    decalsMeshCutter.CutDecalsPlanes(decalsMesh);
                    decalsMesh.OffsetActiveProjectorVertices();
                    decals.UpdateDecalsMeshes(decalsMesh);
                }
            }
        }
    }

    /// <summary>
    /// Spawns decal of a given material in front of a camera.
    /// Returns true if decal was spawned successfully.
    /// </summary>
    public static bool SpawnDetalInFront(string materialName, float range = 3f, float scale = 1f, float radius = 0.5f)
    {
        // Casts from the center of the main camera's view, against the Environment layer only.
        Ray ray = Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0));
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, range, 1 << LayerMask.NameToLayer("Environment")))
        {
            if (decalProjectors.Count >= decalProjectorLimit)
            {
                DecalProjector projector = decalProjectors[0];
                decalProjectors.RemoveAt(0);
                decalsMesh.RemoveProjector(projector);
            }

            Collider[] aHitObjects = Physics.OverlapSphere(hit.point, radius, 1 << LayerMask.NameToLayer("Environment"));

            for (int i = 0; i < aHitObjects.Length; i++)
            {
                // Placed 0.2 units back along the view ray and aimed along the camera's forward
                // direction rather than the surface normal.
                Vector3 decalPosition = hit.point - decalProjectorOffset * ray.direction.normalized;
                Quaternion decalRotation = ProjectorRotationUtility.ProjectorRotation(Camera.main.transform.forward, Vector3.up);

                MeshCollider col = aHitObjects[i].GetComponent<MeshCollider>();
                MeshFilter meshFilter = aHitObjects[i].GetComponent<MeshFilter>();
                if (col != null || meshFilter != null)
                {
                    Mesh mesh = col != null ? col.sharedMesh : meshFilter.sharedMesh;

                    if (mesh != null)
                    {
                        decalIndex = materialTable.ContainsKey(materialName) ? materialTable[materialName][Random.Range(0, materialTable[materialName].Count)] : 0;
                        // The scale multiplies the base size: scale 2 gives (0.4, 4, 0.4).
                        DecalProjector projector = new DecalProjector(decalPosition, decalRotation, decalScale * scale, cullingAngle, meshOffset, decalIndex, decalIndex);
                        decalProjectors.Add(projector);
                        decalsMesh.AddProjector(projector);

                        // Matrices come from the Renderer on the same GameObject, whose transform
                        // is the collider's own.
                        Matrix4x4 meshMatrixWorldToLocal = aHitObjects[i].GetComponent<Renderer>().transform.worldToLocalMatrix;
                        Matrix4x4 meshMatrixLocalToWorld = aHitObjects[i].GetComponent<Renderer>().transform.localToWorldMatrix;

                        decalsMesh.Add(mesh, meshMatrixWorldToLocal, meshMatrixLocalToWorld);

                        decalsMeshCutter.CutDecalsPlanes(decalsMesh);
                        decalsMesh.OffsetActiveProjectorVertices();
                        decals.UpdateDecalsMeshes(decalsMesh);
                    }
                }
            }
            // True means the ray hit the environment, even if no nearby collider had a usable mesh
            // and no decal was added.
            return true;
        }
        return false;
    }
}
