/*
 * Removes one body part of a character run by a BodyMeshCutter parent, in the way RemoveBodyPart
 * picks. A Cut destroys joints so the part drops whole. A Shatter swaps the skinned mesh for
 * rigidbody fragments pushed outward from their common centre. Any other case marks the part
 * removed, sometimes breaking its joints. Init must run first: it stores the parent, splits the
 * skinned mesh by vertex colour and creates one inactive fragment per sub-mesh. Each removed piece
 * gets an HDR animation through SetHDRAnimPhase, and after a shatter Update destroys the joints
 * once a delay has passed.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using System;

public class BodyPartMeshCutter : MonoBehaviour
{
    /// <summary>
    /// RemoveBodyPart tests only Cut and Shatter. BreakArmor, None, and any Cut or Shatter whose
    /// extra conditions fail all fall through to the plain removal branch.
    /// </summary>
    public enum CutMode
    {
        BreakArmor,
        Shatter,
        Cut,
        None
    }

    /// <summary>
    /// One joint handled by BreakJoints. When SpawnPoint and Direction are both set, a particle
    /// effect is aimed from the spawn point toward Direction.
    /// </summary>
    [Serializable]
    public class JointBreakData
    {
        public GameObject SpawnPoint;
        public Transform Direction;
        public CharacterJoint Joint;
    }

    /// <summary>
    /// One particle spawn used by SpawnCutOffParticles, aimed from SpawnPoint toward Direction.
    /// </summary>
    [Serializable]
    public class CutOffParticlesData
    {
        public GameObject SpawnPoint;
        public Transform Direction;
    }

    [HideInInspector]
    public SkinnedMeshRenderer SkinnedMeshRenderer;
    [HideInInspector]
    public RendererWrapper RendererWrapper;
    [HideInInspector]
    public BodyMeshCutter Parent;
    [HideInInspector]
    public GameObject ShatterParent;
    [HideInInspector]
    public GameObject[] ShatterObjects;
    [HideInInspector]
    public BodyMeshCutter.SubMeshData[] ShatterMeshes;

    /// <summary>
    /// Used in the shatter container's name, and keeps a cut Head from being marked removed.
    /// </summary>
    public BodyMeshCutter.BodyPart PartId = BodyMeshCutter.BodyPart.None;
    public List<BodyMeshCutter.BodyPart> ConnectedBodyParts = new List<BodyMeshCutter.BodyPart>();

    public List<JointBreakData> JointsToBreak = new List<JointBreakData>();
    public List<CharacterJoint> JointsToCut = new List<CharacterJoint>();
    public List<Collider> CollidersToDeactivate = new List<Collider>();
    public List<Rigidbody> RigidBodies = new List<Rigidbody>();

    /// <summary>
    /// Total mass shared evenly by the fragments. With 4 sub-meshes and the default 5, each
    /// fragment Rigidbody gets 1.25.
    /// </summary>
    public float Mass = 5f;
    /// <summary>
    /// Seconds Update waits after a shatter before destroying the JointsToBreak joints.
    /// </summary>
    public float JointsBreakTime = 0.25f;

    public List<CutOffParticlesData> CutOffParticles = new List<CutOffParticlesData>();

    bool isRemoved;

    /// <summary>
    /// When set, cancels the 1.2 force factor that armored parts otherwise get in AddForceToSlices.
    /// </summary>
    public bool toggleIsArmored = false;
    bool breakJoints = false;
    float jointsBreakTime = 0f;

    /// <summary>
    /// Switches AddForceToSlices to upward-tilted, randomly scaled pushes with extra random torque.
    /// </summary>
    public bool headExplosionMode = false;
    /// <summary>
    /// Set by Nail. It blocks only the plain removal branch, not Cut or Shatter.
    /// </summary>
    bool isNailed = false;
    /// <summary>
    /// A cut Head is not marked removed, so this flag makes a second Cut on it fall through to the
    /// plain branch.
    /// </summary>
    bool cutOff = false;

    [HideInInspector]
    public CustomEnemyHead CustomEnemyHead;

    float timeOffset;
    float elapsedTime;
    GameObject BodyPartClone;
    SkinnedMeshRenderer SkinnedMeshRendererClone;

    /// <summary>
    /// True when Init has already meshed and posed the fragments, so a shatter can skip baking.
    /// </summary>
    public bool ReadyToShatter;

    /// <summary>
    /// Set by Init. It selects the armor material when baking at shatter time, raises the push
    /// force and adds an extra AnimHDRPhase in SetHDRAnimPhase.
    /// </summary>
    public bool IsArmored
    {
        get;
        private set;
    }

    public void Nail()
    {
        isNailed = true;
    }

    public bool IsCutOff()
    {
        return cutOff;
    }

    /// <summary>
    /// Skips null entries. destroyJoints removes each joint component. spawnParticles spawns an
    /// effect whose up axis points from SpawnPoint toward Direction, but only when Parent.Particles
    /// and both endpoints exist. The effect gets a CopyTransform whose Parent is SpawnPoint.
    /// </summary>
    void BreakJoints(bool destroyJoints, bool spawnParticles)
    {
        for (int i = 0; i < JointsToBreak.Count; ++i)
        {
            JointBreakData jointData = JointsToBreak[i];
            if (jointData != null)
            {
                if (destroyJoints)
                {
                    UnityEngine.Object.Destroy(jointData.Joint);
                }

                if (spawnParticles && Parent.Particles != null && jointData.SpawnPoint != null && jointData.Direction != null)
                {
                    GameObject shatterParticles = StaticParticles.InstantiateParticles(
                        Parent.Particles,
                        jointData.SpawnPoint.transform.position,
                        Quaternion.FromToRotation(
                            Vector3.up,
                            (jointData.Direction.position - jointData.SpawnPoint.transform.position).normalized),
                        null);
                    CopyTransform copyTransform = shatterParticles.AddComponent<CopyTransform>();
                    copyTransform.Parent = jointData.SpawnPoint;
                }
            }
        }
    }

    /// <summary>
    /// Second half of a shatter: RemoveBodyPart sets breakJoints. Once frame time adds up to
    /// JointsBreakTime, the joints are destroyed without particles. Clearing the flag makes this
    /// happen once.
    /// </summary>
    void Update()
    {
        if (breakJoints)
        {
            jointsBreakTime += Time.deltaTime;
            if (jointsBreakTime >= JointsBreakTime)
            {
                BreakJoints(true, false);
                breakJoints = false;
            }
        }
    }

    /// <summary>
    /// Must run before RemoveBodyPart, which reads Parent on every call and needs ShatterMeshes,
    /// ShatterObjects and ShatterParent to shatter.
    /// </summary>
    public void Init(BodyMeshCutter parent, bool armor = false)
    {
        Parent = parent;
        IsArmored = armor;

        SkinnedMeshRenderer = gameObject.GetComponent<SkinnedMeshRenderer>();
        RendererWrapper = gameObject.GetComponent<RendererWrapper>();

        ShatterMeshes = BodyMeshCutter.CollectSubmeshesByVertexColor(SkinnedMeshRenderer, false);

        // Fragments are created now and left inactive, so a shatter only has to fill and enable
        // them.
        ShatterParent = PrepareSubMeshObjects(ShatterMeshes, PartId + "Shatter", Parent.BaseMaterial, Parent.ShatterParent, out ShatterObjects);

        SkinnedMeshRenderer.material = parent.BaseMaterial;

        // Parts with fewer than five bones are meshed from the current pose now and aligned to the
        // root bone, which sets ReadyToShatter. Other parts bake their fragments at shatter time.
        if (SkinnedMeshRenderer.bones.Length < 5)
        {
            ShatterParent.transform.position = SkinnedMeshRenderer.bones[0].position;
            ShatterParent.transform.rotation = SkinnedMeshRenderer.bones[0].rotation;
            SetupSeparatedBodyParts(ShatterMeshes, ShatterObjects, false, Parent.BaseMaterial, true);
            SerializeSubmeshes();
            ReadyToShatter = true;
        }
    }


    private void SerializeSubmeshes()
    {
    }

    /// <summary>
    /// Creates a named container under parentGameObject plus one fragment per sub-mesh. Each
    /// fragment gets Mass divided by the sub-mesh count and is named after this component's object,
    /// then '#' and its index. The container is returned deactivated, which also hides every
    /// fragment.
    /// </summary>
    private GameObject PrepareSubMeshObjects(BodyMeshCutter.SubMeshData[] subMeshes, string parentObjectName, Material material, GameObject parentGameObject, out GameObject[] gameObjects)
    {
        GameObject parentObject = new GameObject(parentObjectName);

        parentObject.transform.parent = parentGameObject.transform;

        gameObjects = new GameObject[subMeshes.Count()];

        for (int i = 0; i < subMeshes.Count(); ++i)
        {
            gameObjects[i] = PrepareFragmentGameObject(Mass / subMeshes.Count(), name + "#" + i, material);
            gameObjects[i].transform.parent = parentObject.transform;
        }

        parentObject.SetActive(false);

        return parentObject;
    }

    public bool IsRemoved()
    {
        return isRemoved;
    }



    /// <summary>
    /// Each entry needs a SpawnPoint and a Direction. The effect is oriented and attached in the
    /// same way as in BreakJoints.
    /// </summary>
    public void SpawnCutOffParticles()
    {
        for (int i = 0; i < CutOffParticles.Count; ++i)
        {
            CutOffParticlesData cutOffParticlesData = CutOffParticles[i];
            if (cutOffParticlesData.SpawnPoint != null && cutOffParticlesData.SpawnPoint.transform != null && cutOffParticlesData.Direction != null)
            {
                GameObject shatterParticles = StaticParticles.InstantiateParticles(
                    Parent.Particles,
                    cutOffParticlesData.SpawnPoint.transform.position,
                    Quaternion.FromToRotation(
                        Vector3.up,
                        (cutOffParticlesData.Direction.position - cutOffParticlesData.SpawnPoint.transform.position).normalized),
                    null);
                CopyTransform copyTransform = shatterParticles.AddComponent<CopyTransform>();
                copyTransform.Parent = cutOffParticlesData.SpawnPoint;
            }
        }
    }

    /// <summary>
    /// Returns the objects that now stand for the part. That is this object for Cut and plain
    /// removal, and the fragments or CustomEnemyHead's pieces for Shatter. The list is empty when
    /// the part was already removed, or nailed without Cut or Shatter applying. The parent's HDR
    /// chain lock is held from start to end.
    /// </summary>
    public List<GameObject> RemoveBodyPart(CutMode cutMode = CutMode.None, bool deadPhase = true, bool spawnParticles = true, float timeOffset = 0f)
    {
        Parent.LockHDRChainRection(true);
        List<GameObject> removedBodyPartObjects = new List<GameObject>();

        // Runs on every call, even one that removes nothing: any GunPickup on the first child of a
        // listed rigidbody is detached.
        for (int i = 0; i < RigidBodies.Count; ++i)
        {
            Rigidbody body = RigidBodies[i];
            if (body.gameObject.transform.childCount > 0)
            {
                GunPickup gunPickup =
                body.gameObject.transform.GetChild(0).GetComponent<GunPickup>();
                if (gunPickup != null)
                {
                    gunPickup.DetachFromEnemy();
                }
            }
        }

        if (!IsRemoved())
        {
            Parent.EnableBodyMeshCutting();

            // Destroying JointsToCut lets the part fall away as one piece. A Head stays not
            // removed, so it can be processed again later.
            if (cutMode == CutMode.Cut && !cutOff)
            {
                removedBodyPartObjects.Add(gameObject);
                for (int i = 0; i < JointsToCut.Count; ++i)
                {
                    UnityEngine.Object.Destroy(JointsToCut[i]);
                }
                SetHDRAnimPhase(gameObject);
                isRemoved = PartId != BodyMeshCutter.BodyPart.Head;
                if (spawnParticles)
                {
                    SpawnCutOffParticles();
                }
                cutOff = true;
            }
            else if (ShatterMeshes != null && cutMode == CutMode.Shatter && !Parent.HDRChainReactionTriggered())
            {
                // Shatter is used only when sub-meshes exist and the parent reports no HDR chain
                // reaction triggered.
                AudioManager.Instance.PlaySound(AudioManager.AudioClipsGameObjects["Sounds/crystal_crush"], transform.position);

                isRemoved = true;

                // Particles spawn now while the joints stay; Update destroys the joints after
                // JointsBreakTime.
                breakJoints = true;
                BreakJoints(false, spawnParticles);

                if (CustomEnemyHead != null)
                {
                    removedBodyPartObjects = CustomEnemyHead.Shatter();
                }
                else
                {
                    // Pre-built fragments only need the root bone's current position, rotation and
                    // world scale before being enabled and pushed. Otherwise the mesh is baked
                    // now, and SetupSeparatedBodyParts applies the forces.
                    if (ReadyToShatter)
                    {
                        Transform rootBone = SkinnedMeshRenderer.bones[0].transform;
                        ShatterParent.transform.position = rootBone.position;
                        ShatterParent.transform.rotation = rootBone.rotation;
                        ShatterParent.transform.localScale = rootBone.lossyScale;
                        ShatterParent.SetActive(true);
                        AddForceToSlices(ShatterObjects);
                    }
                    else
                    {
                        ShatterParent.SetActive(true);
                        SetupSeparatedBodyParts(ShatterMeshes, ShatterObjects, deadPhase, IsArmored ? Parent.ArmorMaterial : Parent.BaseMaterial, false);
                    }

                    removedBodyPartObjects = ShatterObjects.ToList();

                    // The skinned mesh is only hidden, so the fragments take its place on screen.
                    HideOriginalMesh();

                    for (int i = 0; i < RigidBodies.Count; ++i)
                    {
                        BriraroAiBodyPart aiBodyPart = RigidBodies[i].GetComponent<BriraroAiBodyPart>();
                        if (aiBodyPart)
                        {
                            aiBodyPart.AttachGlassBreaker = false;
                        }
                    }

                    // Each fragment joins the parent's HDR chain reaction, and its LanridorThis
                    // recording starts.
                    for (int i = 0; i < ShatterObjects.Length; ++i)
                    {
                        GameObject shatterObject = ShatterObjects[i];
                        Parent.AddHDRChainReaction(shatterObject, null, true);
                        LanridorThis dk = shatterObject.gameObject.GetComponent<LanridorThis>();
                        if (dk != null)
                        {
                            dk.StartRecording();
                        }
                    }
                }

            }
            else if (!isNailed)
            {
                // Plain removal keeps the part whole. Its joints are destroyed at once with
                // probability Parent.JointsBreakProbability; for example, 0.3 breaks them on about
                // three calls in ten.
                removedBodyPartObjects.Add(gameObject);

                if (UnityEngine.Random.value < Parent.JointsBreakProbability)
                {
                    BreakJoints(true, false);
                }

                SetHDRAnimPhase(gameObject);

                isRemoved = true;
            }
        }

        Parent.LockHDRChainRection(false);

        return removedBodyPartObjects;
    }

    private void HideOriginalMesh()
    {
        this.RendererWrapper.enabled = false;
    }


    public void Test()
    {
        SetupSeparatedBodyParts(ShatterMeshes, ShatterObjects, false, Parent.BaseMaterial, true);
    }

    /// <summary>
    /// Bakes the skinned mesh once in its current pose and builds every fragment mesh from the
    /// copied arrays. Each slice is moved to its sub-mesh centroid in world space, takes this
    /// object's rotation, gets a box collider sized to its bounds, and gets the material. slices
    /// must hold at least as many entries as subMeshes. Forces are applied only when test is false.
    /// </summary>
    private void SetupSeparatedBodyParts(BodyMeshCutter.SubMeshData[] subMeshes, GameObject[] slices, bool deadPhase, Material material, bool test = false)
    {
        Mesh bakedMesh = new Mesh();
        SkinnedMeshRenderer.BakeMesh(bakedMesh);

        Vector3[] meshVertices = bakedMesh.vertices;
        Vector3[] meshNormals = bakedMesh.normals;
        Color32[] colors32 = bakedMesh.colors32;
        Color[] colors = bakedMesh.colors;
        Vector4[] tangents = bakedMesh.tangents;
        // Mesh array properties return copies, so the temporary baked mesh can be destroyed before
        // they are used.
        UnityEngine.Object.Destroy(bakedMesh);

        int count = 0;

        for (int i = 0; i < subMeshes.Length; ++i)
        {
            Vector3 centroid;
            Mesh mesh = BodyMeshCutter.GenerateMesh(subMeshes[i], meshVertices, meshNormals, colors32, colors, tangents, out centroid, true);
            GameObject slice = slices[count++];
            slice.transform.position = gameObject.transform.TransformPoint(centroid);
            slice.transform.rotation = gameObject.transform.rotation;
            mesh.RecalculateBounds();
            slice.GetComponent<MeshFilter>().mesh = mesh;
            slice.GetComponent<BoxCollider>().size = mesh.bounds.size;
            slice.GetComponent<MeshRenderer>().material = material;
        }


        if (!test)
        {
            AddForceToSlices(slices);
        }
    }

    /// <summary>
    /// Averages the world positions of all slices, then pushes each slice outward from that centre.
    /// The impulse is multiplied by the slice's mass, so every fragment gets the same velocity
    /// change. Example: ExplosionForce 10 on an armored part with toggleIsArmored off scales the
    /// unit direction to 12.
    /// </summary>
    private void AddForceToSlices(GameObject[] slices)
    {
        Vector3 computeLocalCentroid = Vector3.zero;
        for (int i = 0; i < slices.Length; ++i)
        {
            GameObject slice = slices[i];
            SetHDRAnimPhase(slice);
            computeLocalCentroid += slice.transform.position;
        }
        computeLocalCentroid /= slices.Count();

        for (int i = 0; i < slices.Length; ++i)
        {
            GameObject subMesh = slices[i];
            Rigidbody rb = subMesh.GetComponent<Rigidbody>();
            Vector3 explosionDirection = (subMesh.transform.position - computeLocalCentroid);
            explosionDirection.Normalize();
            // Adding half of up and renormalizing tilts the push upward. For example, (1,0,0)
            // becomes about (0.89,0.45,0), which is then scaled by two to four times
            // ExplosionForce.
            if (headExplosionMode)
            {
                explosionDirection += (Vector3.up * 0.5f);
                explosionDirection.Normalize();
                explosionDirection *= (Parent.ExplosionForce * UnityEngine.Random.Range(2f, 4f));
                rb.AddTorque(UnityEngine.Random.insideUnitSphere * 10f);
            }
            else
            {
                explosionDirection *= (Parent.ExplosionForce * (IsArmored && !toggleIsArmored ? 1.2f : 1f));
            }
            rb.WakeUp();
            rb.AddForceAtPosition(explosionDirection * rb.mass, subMesh.transform.position, ForceMode.Impulse);
            // The same vector, doubled, is reused as a local-space torque impulse to spin the
            // fragment.
            rb.AddRelativeTorque(explosionDirection * 2f * rb.mass, ForceMode.Impulse);
            // Unparenting lets each fragment move on its own, apart from the container.
            subMesh.transform.parent = null;
        }
    }

    /// <summary>
    /// Builds an empty fragment on the DeadEnemies layer with a renderer, a RendererWrapper, an
    /// interpolated continuous-collision Rigidbody, a box collider and a SimpleHDRAnim. It also
    /// gets a LanridorThis set to record _HDRPhase and _HDRPhaseB once started. The mesh and
    /// collider size are filled in later.
    /// </summary>
    private GameObject PrepareFragmentGameObject(float mass, string name, Material material)
    {
        GameObject subMesh = new GameObject(name);
        subMesh.AddComponent<MeshFilter>();
        MeshRenderer meshRenderer = subMesh.AddComponent<MeshRenderer>();
        meshRenderer.material = material;
        subMesh.AddComponent<RendererWrapper>().Renderer = meshRenderer;
        Rigidbody rb = subMesh.AddComponent<Rigidbody>();
        rb.mass = mass;
        rb.drag = 1f;
        rb.collisionDetectionMode = CollisionDetectionMode.Continuous;
        rb.interpolation = RigidbodyInterpolation.Interpolate;
        rb.solverIterations = 1;
        subMesh.AddComponent<BoxCollider>();
        subMesh.layer = LayerMask.NameToLayer("DeadEnemies");
        LanridorThis dk = subMesh.AddComponent<LanridorThis>();
        dk.StartRecordingMode = LanridorThis.EStartRecordingMode.Custom;
        dk.MaterialPropertiesToRecord.Add("_HDRPhase");
        dk.MaterialPropertiesToRecord.Add("_HDRPhaseB");
        subMesh.AddComponent<SimpleHDRAnim>();
        return subMesh;
    }

    private GameObject SetupFragmentGameObject(Mesh mesh, Vector3 position, Quaternion rotation, float mass, string name, bool deadPhase, Material material)
    {
        GameObject subMesh = new GameObject(name);
        subMesh.transform.position = position;
        subMesh.transform.rotation = rotation;
        MeshFilter meshFilter = subMesh.AddComponent<MeshFilter>();
        subMesh.AddComponent<MeshRenderer>().material = material;
        mesh.RecalculateBounds();
        meshFilter.mesh = mesh;
        Rigidbody rb = subMesh.AddComponent<Rigidbody>();
        rb.mass = mass;
        rb.drag = 1f;
        rb.collisionDetectionMode = CollisionDetectionMode.Continuous;
        rb.interpolation = RigidbodyInterpolation.Interpolate;
        rb.WakeUp();
        subMesh.AddComponent<BoxCollider>().size = mesh.bounds.size;
        subMesh.layer = LayerMask.NameToLayer("DeadEnemies");
        SetHDRAnimPhase(subMesh); 
        return subMesh;
    }

    public void SetHDRAnimPhase()
    {
        SetHDRAnimPhase(gameObject);
    }

    /// <summary>
    /// Adds a SimpleHDRAnim if missing and initialises it with the parent's fade curves and a
    /// random delay between HDRAnimDelayMin and HDRAnimDelayMax. It drives the RendererWrapper when
    /// present, otherwise the plain Renderer. Armored parts also get an AnimHDRPhase, created with
    /// arguments 0, 2 and 0.75, that destroys itself when its animation ends.
    /// </summary>
    private void SetHDRAnimPhase(GameObject gameObject)
    {
        SimpleHDRAnim simpleHDRAnim = gameObject.GetComponent<SimpleHDRAnim>();
        if (simpleHDRAnim == null)
        {
            simpleHDRAnim = gameObject.AddComponent<SimpleHDRAnim>();
        }
        RendererWrapper rendererWrapper = gameObject.GetComponent<RendererWrapper>();
        if (rendererWrapper != null)
        {
            simpleHDRAnim.Init(rendererWrapper, Parent.HDRFadeInCurve, Parent.HDRFadeOutCurve, UnityEngine.Random.Range(Parent.HDRAnimDelayMin, Parent.HDRAnimDelayMax));
        }
        else
        {
            simpleHDRAnim.Init(gameObject.GetComponent<Renderer>(), Parent.HDRFadeInCurve, Parent.HDRFadeOutCurve, UnityEngine.Random.Range(Parent.HDRAnimDelayMin, Parent.HDRAnimDelayMax));
        }
        if (IsArmored)
        {
            AnimHDRPhase animHDRPhase = AnimHDRPhase.AddAnimHDRPhaseComponent(gameObject, 0f, 2f, 0.75f, null);
            animHDRPhase.DestroyOnAnimEnd = true;
        }
    }

    /// <summary>
    /// Destroys the JointsToBreak joints without particles and disables every non-null collider in
    /// CollidersToDeactivate.
    /// </summary>
    public void OnAnimHDRPhaseStop(AnimHDRPhase anim)
    {
        BreakJoints(true, false);

        for (int i = 0; i < CollidersToDeactivate.Count; ++i)
        {
            Collider collider = CollidersToDeactivate[i];
            if (collider != null)
            {
                collider.enabled = false;
            }
        }
    }
    /// <summary>
    /// Removes the BriraroAiBodyPart component from each listed rigidbody's object, skipping
    /// entries that are null or already destroyed.
    /// </summary>
    public void OnDestroy()
    {
        for (int i = 0; i < RigidBodies.Count; ++i)
        {
            Rigidbody body = RigidBodies[i];
            if (body != null && body.gameObject != null && body.gameObject.GetComponent<BriraroAiBodyPart>() != null)
            {
                UnityEngine.Object.Destroy(body.gameObject.GetComponent<BriraroAiBodyPart>());
            }
        }
    }
}
