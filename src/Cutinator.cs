/*
 * Cuts every mesh under a target GameObject with one plane and turns the pieces into pooled
 * physics fragments. GetMeshData gathers each mesh renderer, plus a hidden baked copy of each
 * skinned renderer, into MeshData entries. Slice turns these into CutMesh records, cuts each one
 * that is large enough, and copies every resulting piece onto a fragment taken from FragmentPool.
 * The cutter and pool are static and shared, so Init must run before cutting; Slice calls it
 * itself.
 */
using System.Collections.Generic;
using System.Linq;
using Exploder;
using Exploder.MeshCutter;
using Exploder.MeshCutter.Math;
using UnityEngine;
using Plane = Exploder.MeshCutter.Math.Plane;

public class Cutinator : MonoBehaviour
{
    /// <summary>
    /// Guards Init so the cutter and pool are built once; Reset clears it so the next Init rebuilds
    /// both.
    /// </summary>
    public static bool initialized = false;
    public const string ExplodableObjectTag = "Exploder";
    /// <summary>
    /// Counts Slice calls whose target was itself a pool fragment and was deactivated before being
    /// cut again.
    /// </summary>
    public static int requestedFragments = 0;

    static MeshCutter cutter;

    /// <summary>
    /// One renderable part of the target: its mesh, material, owning object and world-space bounds
    /// centre.
    /// </summary>
    private struct MeshData
    {
        public Mesh sharedMesh;
        public Material sharedMaterial;
        public GameObject gameObject;
        public GameObject parentObject;
        public GameObject skinnedBakeOriginal;
        public Vector3 centroid;
    }

    /// <summary>
    /// A mesh to cut or a piece produced by a cut, with the transform pose the fragment must copy.
    /// </summary>
    private struct CutMesh
    {
        public Mesh mesh;
        public Material material;
        public Transform transform;
        public Transform parent;
        public Vector3 position;
        public Quaternion rotation;
        public Vector3 localScale;
        public GameObject original;
        public Rigidbody rigidbody;
        public Vector3 centroid;
        public float distance;
        public int vertices;
        public int level;
        public int fragments;
        public GameObject skinnedOriginal;
    }

    /// <summary>
    /// Reset before Init forces each awakening component to rebuild the shared cutter and pool.
    /// </summary>
    void Awake()
    {
        Reset();
        Init();
    }

    /// <summary>
    /// Mesh renderers and mesh filters are paired by their index in the child search order.
    /// </summary>
    static List<MeshData> GetMeshData(GameObject obj)
    {
        MeshRenderer[] renderers = obj.GetComponentsInChildren<MeshRenderer>();
        MeshFilter[] filters = obj.GetComponentsInChildren<MeshFilter>();
        List<MeshData> data = new List<MeshData>(renderers.Length);
        for (int i = 0; i < renderers.Length; i++)
        {
            //This saves us checking renderer.GetType() == typeof(MeshRenderer), though that seems to only catch Skinned Mesh Renderers which sometimes have no Filter.
            if (filters[i].sharedMesh == null)
                continue;
            
            data.Add(new MeshData()
            {
                sharedMesh = filters[i].sharedMesh,
                sharedMaterial = renderers[i].sharedMaterial,
                gameObject = renderers[i].gameObject,
                centroid = renderers[i].bounds.center,
                parentObject = obj
            });
        }

        //NOW HANDLING SKINNED MESH RENDERERS.
        SkinnedMeshRenderer[] skinnedmeshrenderers = obj.GetComponentsInChildren<SkinnedMeshRenderer>();
        {
            for (int i = 0; i < skinnedmeshrenderers.Length; i++)
            {
                // BakeMesh snapshots the skinned mesh in its current pose, so the cut follows the
                // visible shape rather than the bind pose.
                var baked_mesh = new Mesh();
                skinnedmeshrenderers[i].BakeMesh(baked_mesh);
                GameObject baked_painting = new GameObject("BakeSkin");
                var mf = baked_painting.AddComponent<MeshFilter>();
                mf.sharedMesh = baked_mesh;
                var mr = baked_painting.AddComponent<MeshRenderer>();
                mr.sharedMaterial = skinnedmeshrenderers[i].material;
                // The baked object is placed at the target's position and rotation and hidden, so
                // only the fragments made from it are seen.
                baked_painting.transform.position = obj.transform.position;
                baked_painting.transform.rotation = obj.transform.rotation;
                ExploderUtils.SetVisible(baked_painting, false);
                
                data.Add(new MeshData()
                {
                    sharedMesh = mf.sharedMesh,
                    sharedMaterial = mr.sharedMaterial,
                    gameObject = baked_painting,
                    centroid = mr.bounds.center,
                    parentObject = baked_painting,
                    skinnedBakeOriginal = obj
                });
            }
        }
        return data;
    }

    /// <summary>
    /// Cuts along a plane through the target's position with a random normal, because
    /// insideUnitSphere returns a random vector.
    /// </summary>
    public static List<GameObject> Slice(GameObject target, float minimumSize = 0.4f, bool killparent = true)
    {
        return Slice(target, Random.insideUnitSphere, minimumSize, killparent);
    }

    // this happens once per cut
    public static List<GameObject> Slice(GameObject target, Vector3 customSlicePlaneTangent, float minimumSize = 0.4f,
        bool killparent = true)
    {
        return Slice(target, target.transform.position, customSlicePlaneTangent, minimumSize, killparent);
    }

    /// <summary>
    /// The slice plane passes through slicePosition with sliceNormal as its normal; the returned
    /// list is empty when nothing was cut.
    /// </summary>
    public static List<GameObject> Slice(GameObject target, Vector3 slicePosition, Vector3 sliceNormal, float minimumSize = 0.4f, bool killparent = true, bool createMeshCollider = false)
    {
        Init();

        List<MeshData> data = GetMeshData(target);
        int parts = data.Count;

        var meshes = new List<CutMesh>();
        var results = new List<CutMesh>();
        var slices = new List<GameObject>();

        for (int i = 0; i < parts; i++)
        {
            Vector3 centroid = data[i].centroid;
            float distance = 0;

            meshes.Add(new CutMesh()
            {
                mesh = data[i].sharedMesh,
                material = data[i].sharedMaterial,
                centroid = data[i].gameObject.transform.InverseTransformPoint(centroid),
                vertices = data[i].sharedMesh.vertexCount,
                transform = data[i].gameObject.transform,
                parent = data[i].gameObject.transform.parent,
                position = data[i].gameObject.transform.position,
                rotation = data[i].gameObject.transform.rotation,
                localScale = data[i].gameObject.transform.localScale,
                rigidbody = data[i].gameObject.GetComponent<Rigidbody>(),
                distance = distance,
                level = 0,
                original = data[i].parentObject,
                skinnedOriginal = data[i].skinnedBakeOriginal
            });
        }

        Plane slicePlane = new Plane(sliceNormal, slicePosition);

        List<CutterMesh> cutCollection = new List<CutterMesh>();
        foreach (CutMesh cm in meshes)
        {
            // Mesh bounds scaled per axis by localScale; a part whose smallest extent is under
            // minimumSize is left uncut, e.g. bounds 1 by 0.3 by 2 at scale 1 gives 0.3, which is
            // under 0.4.
            Vector3 extents = new Vector3(cm.mesh.bounds.size.x * cm.transform.localScale.x, cm.mesh.bounds.size.y * cm.transform.localScale.y, cm.mesh.bounds.size.z * cm.transform.localScale.z);
            if (Mathf.Min(extents.x, extents.y, extents.z) < minimumSize)
                continue;
            // The same cutCollection list is passed for every part and read back after each call.
            cutter.Cut(cm.mesh, cm.transform, slicePlane, true, ref cutCollection, Color.red, new Vector4(0f, 0f, 1f, 1f));

            if (cutCollection != null)
            {
                foreach (CutterMesh cutm in cutCollection)
                {
                    results.Add(new CutMesh()
                    {
                        mesh = cutm.mesh,
                        centroid = cutm.centroid,
                        material = cm.material,
                        vertices = cm.vertices,
                        transform = cm.transform,
                        distance = cm.distance,
                        level = cm.level,
                        fragments = cm.fragments,
                        original = cm.original,              
                        rigidbody = cm.rigidbody,
                        skinnedOriginal = cm.skinnedOriginal,
                        parent = cm.transform.parent,
                        position = cm.transform.position,
                        rotation = cm.transform.rotation,
                        localScale = cm.transform.localScale,
                    });
                }
            }
            else
            {
                // A null collection ends the whole slice with the empty list, so no fragments are
                // handed out.
                return slices;
            }
        }

        if (results.Count == 0)
        {
            return slices;
        }

        // Re-cutting a fragment retires it to the pool first, so only its new pieces stay in the
        // scene.
        if (FragmentPool.Instance.Pool.Any(fragment => fragment.gameObject == target))
        {
            FragmentPool.Instance.Pool.First(fragment => fragment.gameObject == target).Deactivate();
            requestedFragments += 1;
        }

        // get fragments from the pool
        var fragments = FragmentPool.Instance.GetAvailableFragments(results.Count);
        // A re-cut fragment is back in the pool and may be handed out as one of its own pieces,
        // so the source masses are read before any piece's rigidbody is written.
        float[] sourceMass = results.Select(r => r.rigidbody ? r.rigidbody.mass : 1f).ToArray();

        for (int i = 0; i < results.Count; i++)
        {
            var fracture = fragments[i];
            CutMesh result = results[i];

            // Pieces without an original leave their pool fragment untouched and are not returned.
            if (result.original)
            {
                fracture.meshFilter.sharedMesh = result.mesh;
                fracture.meshRenderer.sharedMaterial = result.material;
                result.mesh.RecalculateBounds();

                //REALIZATION: explode moves with the object that's being cut. Such chicanery.
                Transform oldparent = fracture.transform.parent;
                // localScale is set while parented to the source's parent, so it takes on the
                // source's world scale; reparenting to oldparent then keeps that world pose.
                fracture.transform.parent = result.parent;
                fracture.transform.position = result.position;
                fracture.transform.rotation = result.rotation;
                fracture.transform.localScale = result.localScale;
                fracture.transform.parent = null;
                fracture.transform.parent = oldparent;

                //AwakeFragment.
                fracture.visible = true;
                fracture.tag = ExplodableObjectTag;
                // The box collider is centred on the piece and sized to half its bounds on each
                // axis, e.g. a 2 by 1 by 4 piece gets a 1 by 0.5 by 2 box.
                fracture.boxCollider.center = (result.mesh.bounds.center);
                float extFactor = 0.5f;
                fracture.boxCollider.size = (new Vector3(result.mesh.bounds.size.x * extFactor, result.mesh.bounds.size.y * extFactor, result.mesh.bounds.size.z * extFactor));
                fracture.gameObject.layer = LayerMask.NameToLayer("Debris");

                //CRYSTALIZE.
                Rigidbody rb = fracture.rigidBody;
                if (result.rigidbody)
                {
                    rb.velocity = result.rigidbody.velocity;
                    rb.angularVelocity = result.rigidbody.angularVelocity;
                    // Every piece gets half the source mass, e.g. a 4 kg body yields pieces of 2
                    // kg each.
                    rb.mass = (sourceMass[i] / 2.0f);
                }
                else
                {
                    // Pieces from a part without a rigidbody start at rest with unit mass.
                    rb.velocity = Vector3.zero;
                    rb.angularVelocity = Vector3.zero;
                    rb.mass = (1.0f);
                }

                fracture.GetComponent<Rigidbody>().collisionDetectionMode = CollisionDetectionMode.Discrete;

                fracture.Activate();
                slices.Add(fracture.gameObject);
            }
        }
        return slices;
    }

    public static void Reset()
    {
        initialized = false;
    }

    public static void Init()
    {
        if (!initialized)
        {
            cutter = new MeshCutter();
            // Allocates the shared cutter and 30 pooled fragments; the pool is set not to
            // deactivate or fade fragments on its own.
            cutter.Init(1024, 1024);

            FragmentPool.Instance.Allocate(30, false);
            FragmentPool.Instance.SetDeactivateOptions(DeactivateOptions.None, FadeoutOptions.None, 5f);

            initialized = true;
        }
    }
}
