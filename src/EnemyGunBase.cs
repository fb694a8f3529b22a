/*
 * Shared aiming and firing logic for enemy guns. Awake finds the "Muzzle" and "HandleLeft"
 * children, and LateUpdate reads both every frame, so both must exist. TryToFire checks the setup
 * and delay gates, builds a shot direction from the cached muzzle pose and passes it to the
 * subclass's Fire. LockOnTarget starts the setup clock, and CalculateAimAdjustment gives a clamped
 * world rotation toward the target.
 */
using UnityEngine;
using Object = UnityEngine.Object;

public abstract class EnemyGunBase : MonoBehaviour
{
    public float FiringDelayJitter;
    public float DeviationFromForwardToAimAtTarget;
    public float SetupTime;
    public float SetupTimeJitter;
    public float PredictiveAimChance;
    public bool DrawDebug;
    /// <summary>
    /// Null while no lock is held, in which case TryToFire skips the setup wait.
    /// </summary>
    private float? _targetLockedTime;
    
    /// <summary>
    /// Vector3.zero means no target: LoseLockOnTarget sets it, and CalculateAimAdjustment then
    /// keeps the current rotation.
    /// </summary>
    public Vector3 Target { get; set; }
    public float BulletSpeed = 18.0f;
    public float SpreadFactor = .2f;

    public float FiringDelay = 1.5f;
    protected float NextShotTime;

    protected Transform BulletFolder;

    public GameObject MuzzleFlashPrefab;
    public GameObject BulletPrefab;
    
    protected GameObject GunShotSound, GunNoAmmoSound, GunPickupSound, GunThrowawaySound;
    protected Vector3 MuzzlePosition;
    protected Quaternion MuzzleRotation;
    protected Quaternion MuzzleLocalRotation;
    protected Vector3 MuzzleForward;
    protected GameObject Muzzle;

    protected GameObject LeftHandHandle;
    public Vector3 LastFrameLeftHandHandlePositionDelta { get; set; }
    public Vector3 LastFrameOriginDelta{ get; set; }
    public Vector3 LastFrameLeftHandHandlePosition { get; set; }
    public Quaternion LastFrameLeftHandHandleRotation { get; set; }
    protected Quaternion InitialLocalRotation;

    public abstract float MaxAimAdjustmentDegrees { get; }
    public abstract float AimAdjustmentSpeed { get; }

    public abstract UnityEngine.Object GetDroppablePrefab();

    protected virtual void Awake()
    {
        Muzzle = gameObject.GetFirstChildByNameRecursive("Muzzle");
        BulletFolder = Folders.Bullets;
        LeftHandHandle = gameObject.GetFirstChildByNameRecursive("HandleLeft");

        GunShotSound = AudioManager.AudioClipsGameObjects["Sounds/shotshot"];
        GunNoAmmoSound = AudioManager.AudioClipsGameObjects["Sounds/hot2"];
        GunPickupSound = AudioManager.AudioClipsGameObjects["Sounds/gunPickup"];
        GunThrowawaySound = AudioManager.AudioClipsGameObjects["Sounds/gunThrowaway"];

        if (BulletPrefab == null)
            BulletPrefab = Resources.Load<GameObject>("Prefabs/Weapons/TestBullet");

        InitialLocalRotation = transform.localRotation;
    }

    protected virtual void Start()
    {
        // Backdating by one delay lets the first TryToFire pass the NextShotTime check at once.
        NextShotTime = Time.time - FiringDelay;
        // Jitter is added only once, so SetupTime 1 with jitter 0.5 fixes this gun's wait
        // somewhere between 1 and 1.5 s.
        SetupTime += Random.value * SetupTimeJitter;
    }

    public virtual void Wield(GameObject wielder)
    {
        gameObject.SetActive(true);
    }

    protected abstract void Fire(Vector3 shotVector);

    protected virtual void LateUpdate()
    {
        MuzzlePosition = Muzzle.transform.position;
        MuzzleRotation = Muzzle.transform.rotation;
        MuzzleLocalRotation = Muzzle.transform.localRotation;
        MuzzleForward = Muzzle.transform.forward;
        LastFrameLeftHandHandlePositionDelta = LeftHandHandle.transform.position - transform.position;
        LastFrameLeftHandHandlePosition = LeftHandHandle.transform.position;
        LastFrameOriginDelta -= transform.position;
        LastFrameLeftHandHandleRotation = LeftHandHandle.transform.rotation;
    }

    public virtual void LockOnTarget(Vector3 target)
    {
        Target = target;
        // Only the first lock starts the clock; later calls just move the target.
        if (!_targetLockedTime.HasValue )
        {
            _targetLockedTime = Time.time;
        }
    }

    public virtual void LoseLockOnTarget()
    {
        _targetLockedTime= null;
        Target = Vector3.zero;
    }

    public virtual Quaternion CalculateAimAdjustment()
    {
        if (Target == Vector3.zero)
            return transform.rotation;

        // Uses the gun's own transform as scratch space and then restores it. LookAt gives the
        // wanted local rotation, and RotateTowards keeps it within MaxAimAdjustmentDegrees of
        // InitialLocalRotation. For example, a target 90° off the starting pose with the pistol's
        // 40 yields 40°.
        var currentLocalRotation = transform.localRotation;
        transform.LookAt(Target, Vector3.up);
        var desiredLocalRotation = transform.localRotation;
        var rotationWithAdjustmentLimit = Quaternion.RotateTowards(InitialLocalRotation, desiredLocalRotation,
            MaxAimAdjustmentDegrees);
        transform.localRotation = rotationWithAdjustmentLimit;
        var desiredWorldRotation = transform.rotation;
        transform.localRotation = currentLocalRotation;
        return desiredWorldRotation;
    }

    public virtual bool TryToFire(Vector3 target, LayerMask mask)
    {
        if (_targetLockedTime.HasValue &&
            _targetLockedTime + SetupTime > Time.time)
            return false;
        
        if (Time.time <= NextShotTime)
            return false;

        var muzzle = MuzzleForward.normalized;

        const float shotDistance = 3.0f; //meters from muzzle

        var desiredPath = (target + Random.insideUnitSphere * SpreadFactor) - MuzzlePosition;
        // Muzzle forward counts as a fixed 3 m, so far targets dominate the direction. A target 3
        // m straight to the side gives a shot 45° between the two.
        var shotVector = (muzzle*shotDistance + desiredPath).normalized;

        if (DrawDebug)
            Debug.DrawRay(MuzzlePosition, shotVector, Color.red, 0.3f);

        Fire(shotVector);
        // For example, FiringDelay 1.5, jitter 0.5 and Random.value 0.4 allow the next shot 1.7 s
        // later.
        NextShotTime = Time.time + FiringDelay + Random.value * FiringDelayJitter;
        return true;
    }
}
