/*
 * Makes a scene prop a pickup the player can take and throw. Awake puts the child recorders in
 * custom start mode. Start adds missing physics, collider, weapon prefab and GlassBreaker parts,
 * then starts those recorders. Pickup hides the obstruction and may stun enemies before deferring
 * to the base pickup. ThrowableItemWeapon reads the container and throw fields and sets
 * SkipOnWeaponPickupAnimationComplete when it throws the item back out.
 */
using UnityEngine;
using UnityEngine.AI;

public class ThrowableItem : GunPickup
{
    [Header("Throwable Item")]
    public Vector3 weaponContainerPosition;

    public Vector3 weaponContainerRotationEuler;

    public Transform Obstruction;

    public bool autoAddObstruction = true;

    public bool unpickable;

    public bool startAsDropped;

    public bool defaultKinematic = true;

    private StunOnPickUp stunEnemies;

    public bool UseCustomAngularVelocity;

    public Vector3 CustomAngularVelocity = Vector3.zero;

    public bool UseCustomThrowRotation;

    public Vector3 CustomThrowRotationAxis = Vector3.zero;

    /// <summary>
    /// LanridorThis components gathered in Awake; each is set to Custom start mode there and
    /// started explicitly at the end of Start.
    /// </summary>
    protected LanridorThis[] recorders;

    public bool SkipOnWeaponPickupAnimationComplete;

    public override void Awake()
    {
        InitSoundsPrefabs();
        recorders = GetComponentsInChildren<LanridorThis>();
        foreach (LanridorThis pt in recorders)
        {
            pt.StartRecordingMode = LanridorThis.EStartRecordingMode.Custom;
        }
    }

    public override void Start()
    {
        autoAddObstruction = false;
        // A Rigidbody is added only when none exists and the item is not attached to an enemy; a
        // non-kinematic one gets continuous collision detection.
        if (GetComponent<Rigidbody>() == null && !attachToEnemy)
        {
            Rigidbody rigidbody = gameObject.AddComponent<Rigidbody>();
            rigidbody.interpolation = RigidbodyInterpolation.Interpolate;
            rigidbody.isKinematic = defaultKinematic;
            if (!defaultKinematic)
            {
                rigidbody.collisionDetectionMode = CollisionDetectionMode.Continuous;
            }
        }
        if (GetComponent<Collider>() == null && MainCollider == null)
        {
            MainCollider = gameObject.AddComponent<BoxCollider>();
        }
        if (gunPrefab == null)
        {
            gunPrefab = (Resources.Load("Prefabs/Weapons/ThrowableItemWeapon") as GameObject);
        }
        if (Obstruction == null)
        {
            Obstruction = transform.Find("Obstruction");
            if (Obstruction == null && autoAddObstruction)
            {
                GameObject obj = new GameObject
                {
                    name = "Obstruction",
                    transform =
                    {
                        parent = transform,
                        localPosition = Vector3.zero,
                        localRotation = Quaternion.identity
                    }
                };
                BoxCollider boxCollider = obj.AddComponent<BoxCollider>();
                boxCollider.size = gameObject.GetComponent<BoxCollider>().size;
                boxCollider.center = gameObject.GetComponent<BoxCollider>().center;
                obj.layer = LayerMask.NameToLayer("Props");
                obj.transform.localScale = new Vector3(1f, 1f, 1f);
                Obstruction = obj.transform;
            }
        }
        if (gameObject.GetComponent<GlassBreaker>() == null)
        {
            gameObject.AddComponent<GlassBreaker>();
        }
        base.Start();
        // A free, unpickable item is marked with SetJustThrownByPlayer(true) and made dynamic.
        // TakedownWeapon's pickup checks skip pickups whose JustThrownByPlayer is true.
        if (unpickable && !attachToEnemy)
        {
            SetJustThrownByPlayer(true);
            GetComponent<Rigidbody>().isKinematic = false;
        }
        stunEnemies = GetComponent<StunOnPickUp>();
        foreach (LanridorThis pt in recorders)
        {
            pt.StartRecording();
        }
    }

    public override bool Pickup()
    {
        // These steps run only while the item is not yet used; every call still reaches
        // base.Pickup and re-enables this component.
        if (!used)
        {
            if (GetComponent<NavMeshObstacle>() != null)
            {
                UnityEngine.Object.Destroy(GetComponent<NavMeshObstacle>());
            }
            if (Obstruction != null)
            {
                Obstruction.gameObject.SetActive(false);
            }
            if (stunEnemies != null)
            {
                // With a StunOnPickUp component present, every PejAiBody in the scene is stunned
                // with a zero vector.
                UnityEngine.Object[] bodies = UnityEngine.Object.FindObjectsOfType(typeof(PejAiBody));
                for (int i = 0; i < bodies.Length; i++)
                {
                    ((PejAiBody)bodies[i]).Stun(Vector3.zero);
                }
            }
        }
        bool result = base.Pickup();
        enabled = true;
        return result;
    }

    /// <summary>
    /// Hides the item once its pickup animation ends. A set skip flag keeps it active for this one
    /// call and is then cleared.
    /// </summary>
    public override void OnWeaponPickupAnimationComplete()
    {
        if (!SkipOnWeaponPickupAnimationComplete)
        {
            gameObject.SetActive(false);
        }
        IsInPickupAnimation = false;
        SkipOnWeaponPickupAnimationComplete = false;
    }

    public override void StripToUseAsAWeapon()
    {
        base.StripToUseAsAWeapon();
        if (Obstruction != null)
        {
            Obstruction.gameObject.SetActive(false);
        }
    }
}
