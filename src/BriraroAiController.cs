/*
 * Drives one enemy character. Awake builds a behaviour tree. Each Update settles the standing
 * state, evaluates the tree, then applies alertness, speed, body yaw, animation blend, guard pose,
 * sight timing and player push-out, in that order. Tree leaves call the ...Action methods, which
 * route through Behaviour.InvokeImplementedAction; it keeps one reflection-created instance per
 * behaviour class, shared by every enemy, and tracks the running class in CurrentBehavior so
 * OnEnter, OnRun and OnExit fire on switches. Behaviours steer a NavMeshAgent through
 * NavigationTarget and EnvironmentProbe claims, aim through aimTarget, and hand motion to a
 * Rigidbody in brick mode while stunned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Holoville.HOTween;
using UnityEngine;
using UnityEngine.AI;

public class BriraroAiController : MonoBehaviour {
    public delegate void PickupDelegate(PejAiWeapon wpn);

    public delegate void DropWeaponEventDelegate(GameObject droppedweapon);

    public delegate void GrabDelegate(Transform target);

    public delegate void AnimationEventDelegate();

    /// <summary>
    /// Raised from Start for the initial weapon and from PickupWeapon after each new weapon is set
    /// up. Start resets the weapon's local pose and the animator's base pose only when a handler is
    /// attached.
    /// </summary>
    public event PickupDelegate OnPickupWeapon;

    /// <summary>
    /// HideBehaviour.OnEnter and Stun invoke this without a null check, so a handler must be
    /// attached before either runs.
    /// </summary>
    public event AnimationEventDelegate OnStun;
    public event AnimationEventDelegate OnKill;
    /// <summary>
    /// StunnedBehaviour.OnExit checks for handlers before raising this. EndStun raises it directly.
    /// </summary>
    public event AnimationEventDelegate OnStunEnd;
    public event DropWeaponEventDelegate OnDropWeapon;
    public event GrabDelegate OnGrab;
    public event GrabDelegate OnGrabEnd;

    /// <summary>
    /// The integer value is passed to the animator by UpdateMovement. GetMovementMaxSpeed maps
    /// Standing to a speed of zero.
    /// </summary>
    public enum Movement {
        Standing = 0,
        Walking = 1,
        Running = 2
    }

    /// <summary>
    /// Filter for GetNearestGunPickup. MeleeWeapon keeps only pickups carrying a
    /// SimpleMeleeWeaponPickup component, Gun keeps only pickups without one, and All applies no
    /// type test.
    /// </summary>
    public enum WeaponPickupMask {
        All = 0,
        MeleeWeapon = 1,
        Gun = 2
    }

    private enum KeepDistanceToPlayerOption {
        None = 0,
        GoAwayFromPlayer = 1,
        GoToPlayer = 2,
        GoAroundPlayer = 3
    }

    /// <summary>
    /// Init is called in Awake. OptimalPointNavigation asks it for tactical points, and the Seek,
    /// GunAttack and camping behaviours call Reset on entry so earlier picks do not carry over.
    /// </summary>
    public LocationPicker LocationPicker = new LocationPicker();

    /// <summary>
    /// When set, Awake still creates the behaviour tree but then destroys this component before it
    /// looks up the player, registers with the manager or touches navigation.
    /// </summary>
    [Header("General")] public bool MOCKUP = false;

    public PejAiBody enemyBody;

    /// <summary>
    /// Static, so every controller shares one player transform. SetPlayer fills it once from the
    /// object tagged "Player".
    /// </summary>
    public static Transform Player = null;

    /// <summary>
    /// Compared against a threshold to decide whether OptimalPointNavigation may force a new point.
    /// It starts at 2, so a first call with a threshold below 2 forces a change; SeekBehaviour
    /// passes 0 for this reason. With the default threshold of 2 it does not, because the test is
    /// strictly greater.
    /// </summary>
    private float timeSinceLastNavTargetChange = 2.0f;
    private bool stopCheck = false;
    /// <summary>
    /// Seconds a cached line-of-sight result for one target stays valid. With 0.25 each target is
    /// ray-tested at most about four times a second, however often CanSeeTarget is called.
    /// </summary>
    public float CanSeeCacheRefreshTime = 0.25f;

    [Header("Behaviours")] public GameObject BehaviourTreePrefab;

    #region Debugging

    public bool useDebugText = true;
    #endregion

    #region Animations

    [Header("Animator")] public PejAiAnimator _animator;

    #endregion

    #region Navigation

    [Header("Navigation")] public NavMeshAgent _agent;
    public Transform NavigationTarget;
    public EnvironmentProbe CurrentProbe = null;
    public LayerMask groundLayers;
    private NavMeshPath testPath;
    /// <summary>
    /// Set by GoToPlayer and DefensiveGunAttackBehaviour.OnEnter.
    /// DefensiveGunAttackBehaviour.UpdateLocation passes it as forceChange and clears it after
    /// every use.
    /// </summary>
    private bool forceNavPointReroll = false;
    /// <summary>
    /// Written by GoToPointAction just before dispatch, because the shared GoToPointBehaviour
    /// instance can only read per-enemy input from the controller.
    /// </summary>
    private Transform customNavTargetTransform;
    private KeepDistanceToPlayerOption KDTPO;
    /// <summary>
    /// When true, the next successful pick in OptimalPointNavigation(bool, float) moves the agent
    /// even if the new probe is no better than the old one. That pick then clears it.
    /// </summary>
    public bool RefreshNavigationTarget { get; set; }

    #endregion

    #region BehaviourTree

    /// <summary>
    /// Root of the tree, a CoreBT created in Awake. SetAIArchetype swaps its archetype child, and
    /// Reset restarts evaluation.
    /// </summary>
    private BriraroAiControllerNode BehaviourTree;
    private bool reevaluateNextFrame = false;

    #endregion

    #region Debug

    [Header("Debug")] public TextMesh DebugTextMesh;
    public Transform DebugAgentVelocity;
    public Transform DebugAgentDesiredVelocity;

    #endregion

    #region Movement

    /// <summary>
    /// Also the per-axis clamp on rigidbody velocity that GetCurrentVelocity applies in brick mode.
    /// </summary>
    [Header("Movement")] public float WalkingSpeed = 2.0f;

    public float RunningSpeed = 5.0f;

    /// <summary>
    /// Crossed with the horizontal enemy-to-player direction in GoAroundPlayer and
    /// GoAwayFromPlayer. Only its y component is ever negated, so it stays straight up or straight
    /// down, and the sign chooses which side the enemy moves to.
    /// </summary>
    protected Vector3 crossVec = Vector3.up;
    /// <summary>
    /// Bounds in seconds for the random interval after which UpdateCrossVec flips the side.
    /// </summary>
    protected const float crossVecTimeMin = 2.0f;
    protected const float crossVecTimeMax = 5.0f;
    protected float crossVecElapsedTime = 0.0f;
    protected float crossVecSwitchTime = 0.0f;

    Tweener speedTween;

    /// <summary>
    /// Linear ramp rate for Speed in units per second squared. With 1, going from 0 to a
    /// RunningSpeed of 5 takes 5 seconds.
    /// </summary>
    public float Acceleration = 1f;

    /// <summary>
    /// Pause bookkeeping for WanderBehaviour. A non-zero standingTime means the enemy is waiting,
    /// and elapsedStandingTime counts toward it in unscaled time.
    /// </summary>
    float elapsedStandingTime = 0f;
    float standingTime = 0.0f;
    /// <summary>
    /// SetSpeed sets DesiredSpeed and the sign of the ramp. UpdateSpeed moves Speed toward
    /// DesiredSpeed and zeroes the sign on arrival.
    /// </summary>
    protected float DesiredSpeed = 0.0f;
    protected float Speed = 0.0f;
    protected float AccelerationSign = 1.0f;

    #endregion

    #region Movement

    /// <summary>
    /// Read through StandStillWhileShooting, which the gun subtrees use to choose
    /// StandStillGunAttackAction2 over the moving gun attack.
    /// </summary>
    public bool standStillWhileShooting = false;

    #endregion

    #region MovementType

    public Movement MovementType;

    #endregion

    #region BrickMode

    /// <summary>
    /// Enabled only in brick mode, alongside the non-kinematic rigidbody.
    /// </summary>
    [Header("Brick Mode")] public GameObject _brick;

    /// <summary>
    /// Kinematic while the agent drives the enemy. EnableBrickMode makes it dynamic and
    /// DisableBrickMode makes it kinematic again.
    /// </summary>
    public Rigidbody _rigidbody;
    /// <summary>
    /// Only its height and radius are read, by DynamicCollisionWithPlayer, to push the player and
    /// the enemy apart.
    /// </summary>
    public CapsuleCollider _obstruction;

    /// <summary>
    /// Switches motion, speed and velocity reads between the NavMeshAgent (false) and the rigidbody
    /// (true).
    /// </summary>
    public bool IsBrick = false;

    #endregion

    #region BodyFocus

    [Header("Body Focus")] public Transform _body;

    /// <summary>
    /// Turned toward aimTarget by DisableBrickMode and InstantAimAtTarget. Its forward is the throw
    /// direction for dropped weapons.
    /// </summary>
    public Transform _direction;
    /// <summary>
    /// Point the body turns toward. Null means face the direction of travel, as computed by
    /// GetBodyFocusPoint.
    /// </summary>
    public Transform _bodyFocus = null;

    /// <summary>
    /// Degrees per second the root yaw may turn in UpdateBodyFocus.
    /// </summary>
    public float BodyRotationSpeed = 90f;

    public Transform DebugFocusPoint;

    /// <summary>
    /// Last non-zero velocity from the agent or the rigidbody. Zero readings are not stored, so it
    /// keeps the last heading while the enemy stands.
    /// </summary>
    private Vector3 V = Vector3.forward;
    private Vector3 frozenDirection = Vector3.forward;

    #endregion

    #region BodyRotation

    /// <summary>
    /// Root yaw in degrees. UpdateBodyFocus writes it to transform.rotation every frame. Awake
    /// seeds it from the spawn yaw so the first frame does not snap.
    /// </summary>
    float bodyRotation = 0f;

    public float BodyRotation {
        get { return bodyRotation; }
        set { bodyRotation = value; }
    }

    public Transform Body {
        get { return _body; }
        set { _body = value; }
    }

    #endregion

    #region Sight

    [Header("Sight")] public Transform _lookAtTarget;

    /// <summary>
    /// Origin and forward of the sight test in CanSeeTarget, and start of the muzzle-clearance ray
    /// in isWeaponInRightPosition.
    /// </summary>
    public Transform _eyes;
    public LayerMask eyesightLayerMask;
    public GameObject LookAtTargetFollower;

    /// <summary>
    /// One cached sight result per target. A new entry has Value false and Time 0. Time holds
    /// Time.timeSinceLevelLoad at the last real evaluation.
    /// </summary>
    private class CanSeeCacheData {
        public Transform Target;
        public bool Value;
        public float Time;

        public CanSeeCacheData(Transform target) {
            Target = target;
        }
    }

    private enum CanSeeCacheResult {
        True,
        False,
        RequiresUpdate
    }

    /// <summary>
    /// Keyed by target transform. CheckCanSeeCache inserts an entry on first query and
    /// UpdateCanSeeCache refreshes it.
    /// </summary>
    private Dictionary<Transform, CanSeeCacheData> CanSeeCache = new Dictionary<Transform, CanSeeCacheData>();

    /// <summary>
    /// Length of the sphere cast in CanSeeTarget. A target beyond it is never hit, so it is never
    /// seen.
    /// </summary>
    public float sightDistance = 15.0f;
    /// <summary>
    /// Largest angle in degrees between eye forward and the target direction for a cone-limited
    /// check. CanSeeTarget first rejects targets behind the eyes, so a value above 90 acts like 90.
    /// </summary>
    public float SightAngle = 120.0f;
    /// <summary>
    /// Seconds left during which CanSeePlayer and CanSeePlayer360 still report true after sight is
    /// lost. It starts far below zero so nothing counts as seen at spawn. isWeaponInRightPosition
    /// sets it to -1 to cancel the grace period.
    /// </summary>
    private float _currentCanSeeAfterGlow = -1000.5f;
    public float canSeeAfterGlowTime = 0.5f;
    public float LookSpeed = 360f;

    #endregion

    #region Aim

    /// <summary>
    /// Height above the feet from which SetAimTarget measures MinimumAimDistance.
    /// </summary>
    public float AimHeight = 1.6f;

    /// <summary>
    /// Scales both parts of the random shot offset in RerollShotSpreadOffset.
    /// </summary>
    public float Spread = 1f;

    /// <summary>
    /// Aim points closer than this to the aim origin are pushed out to this distance along the same
    /// direction.
    /// </summary>
    public float MinimumAimDistance = 5f;

    public float AimSpeed = 50f;

    private Vector3 _CurrentShotSpreadOffset = Vector3.zero;

    /// <summary>
    /// When the weapon needs more than this many seconds to be ready, GunAttack keeps refreshing
    /// the aim target instead of holding the rerolled one.
    /// </summary>
    public float stopAimingTime = 0.05f;

    /// <summary>
    /// Detached to Folders.AI in Awake so it does not move with the body. OnDestroy therefore
    /// destroys it explicitly.
    /// </summary>
    [Header("Aiming")] public Transform aimTarget;
    /// <summary>
    /// Its position is the point GunAttack fires at. SingleShotBehaviour sets it directly to the
    /// aim transform.
    /// </summary>
    public Transform animationAimTarget;
    /// <summary>
    /// Reroll delay state. RerollTarget arms it after a shot, and UpdateTargetReroll counts it down
    /// and then rerolls spread and predictive aiming.
    /// </summary>
    private float targetRerollWait = 0f;
    private bool targetNeedsReroll = false;
    public bool standsStillWhileShooting;

    /// <summary>
    /// Chance from 0 to 1 that each reroll turns predictive aiming on for the following shots.
    /// </summary>
    public float predictiveAimingChance = 0.5f;

    /// <summary>
    /// Copied onto every weapon created by PickupWeapon.
    /// </summary>
    public float weaponSpeedMultiplier = 1f;

    #endregion

    #region Weapons

    /// <summary>
    /// MeleeWeaponPrefab is what DropWeapon equips after dropping when removeFromTree is true.
    /// CivilianWeaponPrefab is what MakeCivilian equips.
    /// </summary>
    [Header("Weapon Prefabs")] public GameObject PistolWeaponPrefab;
    public GameObject MeleeWeaponPrefab;
    public GameObject MeleeWWeaponPrefab;
    public GameObject KatanaWeaponPrefab;
    public GameObject ShotGunWeaponPrefab;
    public GameObject MachineGunWeaponPrefab;
    public GameObject CivilianWeaponPrefab;

    /// <summary>
    /// Written by AimAction, AimAndWaitAction and SingleShotAction before dispatch, and read by the
    /// matching behaviours.
    /// </summary>
    private Transform aimTransform;
    public AimTarget AimTargetComponent;

    #endregion

    #region Weapon

    /// <summary>
    /// Its runtime type selects the tree branch: MeleePejAiWeapon for IsMelee, KatanaPejAiWeapon
    /// for HasMeleeWeapon, GunPejAiWeapon for HasGunWeapon and CivilianPejAiWeapon for IsCivilian.
    /// </summary>
    [Header("Weapon")] public PejAiWeapon weapon;
    /// <summary>
    /// When set, DropWeapon empties the ammo of the pickup it spawns.
    /// </summary>
    public bool dropsEmptyWeapon = false;
    /// <summary>
    /// Set by DropWeapon and cleared near the end of every Update, so GetLastDroppedWeapon reports
    /// only a drop made since this controller's last Update.
    /// </summary>
    private GameObject LastDroppedWeapon = null;

    #endregion

    #region Weapon Picking

    /// <summary>
    /// Pickup chosen and reserved by one of the WantsPickup checks. WeaponPickupBehaviour clears it
    /// and releases the reservation on failure.
    /// </summary>
    [Header("Weapon Picking")] public GameObject gunToPickup;
    /// <summary>
    /// Last position the agent was routed to. UpdateTargetPosition re-paths only when the pickup
    /// has moved since then.
    /// </summary>
    private Vector3 gunToPickupPrevPosition = Vector3.zero;
    /// <summary>
    /// Seconds spent within 1.5 m of the pickup without grabbing it. Above 1.5 seconds the pickup
    /// attempt fails. OnExit resets it.
    /// </summary>
    private float grabTimer = 0.0f;
    /// <summary>
    /// Cleared on entering WeaponPickupBehaviour and set by the animator callback OnWeaponPicked
    /// once the weapon is equipped.
    /// </summary>
    private bool weaponPicked = false;

    public Transform _meleeWeaponSocket;

    /// <summary>
    /// When false, every WantsPickup check clears gunToPickup and returns false.
    /// </summary>
    public bool canPickupWeapons = true;

    private bool WantsPickup = true;
    /// <summary>
    /// Spawned by DynamicCollisionWithPlayer when the falling player lands inside the enemy's inner
    /// radius.
    /// </summary>
    public GameObject GoombaTakedownParticles;


    #endregion

    #region Melee Combat

    /// <summary>
    /// DefensiveGunAttackBehaviour keeps at least this distance through OptimalPointNavigation.
    /// Coming within half of it forces a new point.
    /// </summary>
    [Header("Melee Combat")] public float MinimumDistanceToPlayer = 10f;
    /// <summary>
    /// Centre of the KeepDistanceToPlayer band, which is plus or minus 1 m around it. Also the
    /// range at which ChasePlayerCheck latches.
    /// </summary>
    public float MinimumMeleeDistanceToPlayer = 3f;
    /// <summary>
    /// Horizontal range for MeleeChaseBehaviour to succeed and for MeleeAttackBehaviour to keep
    /// swinging. IsPlayerInMeleeDistance uses it as a full 3D distance.
    /// </summary>
    public float MeleeAttackDistance = 1f;
    /// <summary>
    /// Horizontal range checked by IsPlayerInMeleeGunattackDistance, which switches gun enemies to
    /// MeleeGunAttack.
    /// </summary>
    public float MeleeGunAttackDistance = 1f;
    /// <summary>
    /// Seconds between sight rolls in AwarenessCheck.
    /// </summary>
    public float AwarenessWaitTime = 0.2f;

    /// <summary>
    /// Set by SetAimTargetForward and cleared by every SetAimTarget. While true, Update re-places
    /// the aim target ahead of the enemy each frame.
    /// </summary>
    protected bool keepAimTargetForward = false;
    /// <summary>
    /// Rerolled after every shot in UpdateTargetReroll. Chooses between leading the player and
    /// aiming at the current position in SetAimTargetAtPlayer.
    /// </summary>
    protected bool usePredictiveAiming = false;
    /// <summary>
    /// Latches to true once the player comes within MinimumMeleeDistanceToPlayer, or on the first
    /// stun, and is never cleared here.
    /// </summary>
    bool chasePlayer = false;

    #endregion

    #region Awareness

    /// <summary>
    /// Most archetypes keep patrolling until this becomes true. The melee kill paths and
    /// MeleeWeaponAttackBehaviour set it back to false after killing the player.
    /// </summary>
    [Header("Awareness")] public bool IsAware = false;
    /// <summary>
    /// When set, AwarenessCheck and PlayerIsArmedAwerenessCheck make the enemy aware on their next
    /// call without a sight test.
    /// </summary>
    public bool WaitAware = false;

    /// <summary>
    /// Countdown shared by both awareness checks. A sight roll happens only when it drops below
    /// zero.
    /// </summary>
    float AwarenessWaiter = 0f;
    #endregion

    #region Alertness

    /// <summary>
    /// One-frame request: 1 raises the weapon, -1 lowers it, 0 means no change. UpdateAlertness
    /// applies it and resets it to 0 each Update, so the last request made in a frame wins.
    /// </summary>
    [Header("Alertness")] private int AlertnessRising;

    /// <summary>
    /// When set, UpdateAlertness forces the weapon fully alerted every frame, and PickupWeapon
    /// maxes alertness for each new weapon.
    /// </summary>
    public bool AlwaysAlert = false;

    #endregion

    #region Guard

    /// <summary>
    /// UpdateGuard raises the guard pose inside this horizontal distance and drops it only beyond
    /// 1.2 times this distance.
    /// </summary>
    [Header("Guard")] public float guardDistance = 5f;
    /// <summary>
    /// Set by the melee behaviours while they run. UpdateGuard lowers the guard whenever it is
    /// false.
    /// </summary>
    bool guard = false;
    #endregion

    #region Camping

    /// <summary>
    /// Point claimed by CampingPointNavigation. The camping behaviours mark it Checked on entry,
    /// unmark it on failure or exit, and Kill unmarks it.
    /// </summary>
    [Header("Camping")]
    private BriraroAiCampingPoint currentCampingPoint = null;

    #endregion

    #region Civilian

    [Header("Civilian")]
    public Material CivilianMaterial;
    /// <summary>
    /// If set, the first stun while holding a MeleePejAiWeapon swaps it for the civilian weapon.
    /// </summary>
    public bool MakeCivilianOnStun = false;
    #endregion

    #region StunTimer

    /// <summary>
    /// When set, Stun still alerts nearby enemies and picks the next stun animation but skips the
    /// stun itself.
    /// </summary>
    [Header("Stun")] public bool unstunable = false;
    /// <summary>
    /// Seconds of stun left. Any positive value means stunned. It starts far below zero, and the
    /// exits set it to -1.
    /// </summary>
    private float StunTimer = -1999f;
    public float StunTime = 2.0f;
    public float StunWalkSpeed = 3f;
    /// <summary>
    /// Point the stunned enemy slides toward. Stun picks a random one 100 m away, and Stun(Vector3)
    /// replaces it with a hit direction.
    /// </summary>
    public Vector3 stunDestination = Vector3.zero;
    /// <summary>
    /// Counted down by ReduceAndGetStunHitpointCount. Start raises it from 2 to 4 under the
    /// DoubleStunDoesntKill modifier.
    /// </summary>
    private int stunHitpointCount = 2;
    #endregion

    #region DeathTimer

    [Header("Dead")] public bool IsDead = false;
    public bool DeathInevitable = false;
    public float NotDeadlyTimer = 0f;
    /// <summary>
    /// Spawned at the enemy's position by Kill.
    /// </summary>
    public GameObject ghostPrefab;
    #endregion

    #region Hacker

    /// <summary>
    /// Transform whose local rotation HackerBehaviour drives from camera look input, with the
    /// accumulated angles kept in HackerEuler.
    /// </summary>
    private Transform HackerLookAt;
    private Vector3 HackerEuler = Vector3.zero;

    #endregion

    private void Start() {
        // Start runs after Awake, so a modifier read here can still change the count before any
        // stun.
        if (GameplayModifiers.CURRENT.DoubleStunDoesntKill) {
            stunHitpointCount = 4;
        }

        if (OnPickupWeapon != null) {
            OnPickupWeapon(weapon);
            weapon.transform.localPosition = _animator.weaponBasePosition = Vector3.zero;
            weapon.transform.localRotation = _animator.weaponBaseRotation = Quaternion.identity;
        }
    }

    #region Unity

    private void Awake() {
        // Must run before the first tree evaluation: the action methods look up behaviour
        // instances in the static table this fills.
        SetupBehaviours();
        // Created before the MOCKUP check, so a mockup still builds a tree even though the
        // component is then destroyed.
        BehaviourTree = new CoreBT(this);

        if (MOCKUP) {
            Destroy(this);
            return;
        }
        SetPlayer();

        BriraroAiManager.CURRENT.RegisterController(this);

        // Detached so the agent's destination marker does not move with the enemy. Remove and Kill
        // therefore destroy it separately.
        NavigationTarget.parent = Folders.AI;
        // Rotation is driven by UpdateBodyFocus through bodyRotation. Letting the agent rotate too
        // would fight that.
        _agent.updateRotation = false;
        SetBodyFocusToForward();

        bodyRotation = transform.eulerAngles.y;


        if (isActiveAndEnabled) {
            // Puts the agent, brick object and rigidbody into agent-driven mode before the first
            // Update.
            DisableBrickMode();
        }

        IsInHitAnim = false;
        IsAiming = false;

        // Animator callback that equips gunToPickup and sets weaponPicked, which
        // WeaponPickupBehaviour waits for.
        _animator.OnWeaponPickedEvent = this.OnWeaponPicked;

        LocationPicker.Init();

        if (!useDebugText) {
            if (DebugTextMesh != null) {
                DebugTextMesh.gameObject.SetActive(false);
            }
        }
        // Same detachment as NavigationTarget. OnDestroy cleans it up.
        aimTarget.SetParent(Folders.AI);
    }

    public void SetArmorPreset(string armorPreset) {
        // Looks the preset up by name through the manager and applies it to the first
        // BodyMeshCutter found among the children.
        this.gameObject.GetComponentInChildren<BodyMeshCutter>().SetArmorPreset(BriraroAiManager.CURRENT.GetArmorPreset(armorPreset));
    }
    private void Update() {
        if (!IsBrick) {
            // Arrival test: no path is pending, the agent is on the mesh, within stopping
            // distance, and has no path left. Speeds are zeroed at once with no deceleration ramp,
            // and the zero sign leaves Speed at 0 when UpdateSpeed runs.
            if (!_agent.pathPending && _agent.isOnNavMesh && _agent.remainingDistance <= _agent.stoppingDistance && !_agent.hasPath) {
                SetMovement(Movement.Standing);

                DesiredSpeed = 0;
                Speed = 0;
                AccelerationSign = 0;
                UpdateSpeed();
            }
        } else {
            // In brick mode the animation state follows the clamped rigidbody velocity instead,
            // with any horizontal speed under 0.01 counted as standing.
            const float speedThreshold = 0.01f;
            if (this.GetCurrentVelocity().magnitude < speedThreshold) {
                this.SetMovement(BriraroAiController.Movement.Standing);
            } else {
                this.SetMovement(BriraroAiController.Movement.Walking);
            }
        }

        // Evaluated before the updates below so that movement, focus and alertness requests made
        // by a behaviour this frame take effect in the same frame.
        BehaviourTree.Evaluate();

        UpdateAlertness();

        UpdateSpeed();

        UpdateBodyFocus();

        UpdateMovement();

        UpdateGuard();

        // Called for its side effect: when sight fails it counts down the after-glow timer even on
        // frames when no behaviour asks.
        CanSeePlayer();

        DynamicCollisionWithPlayer();

        // Cleared after the tree ran, so a drop made during this frame's evaluation is visible to
        // callers only until the next Update.
        LastDroppedWeapon = null;

        if (keepAimTargetForward) {
            SetAimTargetForward();
        }

        if (MainDebug.active) {
            UpdateDebugTextRotation();
            UpdateDebugTextContent();
            DrawAgentPath();
        }
    }

    /// <summary>
    /// Teardown without a death. The probe is released first so other enemies can claim it. The
    /// separately parented NavigationTarget and the enemyBody component are destroyed explicitly.
    /// </summary>
    public void Remove() {
        ReleaseProbe();
        BriraroAiManager.CURRENT.UnregisterController(this);
        Destroy(this.gameObject);
        Destroy(this.NavigationTarget.gameObject);
        Destroy(this.enemyBody);
    }

    public void InstantAttack() {
        // Forces readiness first so the attack fires at the current aim target at once, skipping
        // the timing and clearance checks that GunAttack applies.
        this.weapon.SetAttackReady();
        this.weapon.Attack(this.aimTarget.position);
    }

    private void OnDestroy() {
        // These objects were detached or kept outside the enemy's hierarchy, so destroying the
        // enemy does not remove them by itself.
        if (animationAimTarget != null) {
            Destroy(animationAimTarget.gameObject);
        }

        if (aimTarget != null) {
            Destroy(aimTarget.gameObject);
        }

        if (LookAtTargetFollower != null) {
            Destroy(LookAtTargetFollower);
        }
    }
    #endregion

    #region Animations
    public void Knee() {
        _animator.animator.SetTrigger("Knee");
    }

    public bool IsInHitAnim { get; set; }

    public bool IsInPunchAnim { get; set; }

    #endregion

    #region Navigation
    public void GoToPoint(Transform target) {
        // Drops any claimed probe, then installs an unclaimed probe with TacticalUtility 1. A
        // later OptimalPointNavigation without RefreshNavigationTarget only replaces it with a
        // probe that scores higher.
        if (CurrentProbe != null) {
            CurrentProbe.IsTaken = false;
            CurrentProbe = null;
        }
        CurrentProbe = new EnvironmentProbe(target.position) {TacticalUtility = 1};
        NavigationTarget.position = target.position;
        _agent.SetDestination(target.position);
    }

    public void OptimalPointNavigation(bool forceChange = false, float stayInPlaceTime = 2.0f) {
        // Forces a fresh pick once the enemy has been in place longer than stayInPlaceTime. For
        // example, with 0 the first call with a positive timer always forces one.
        if (!forceChange) {
            forceChange = (timeSinceLastNavTargetChange > stayInPlaceTime);
        }
        Vector3 newNavTarget = Vector3.zero;
        EnvironmentProbe prevProbe = CurrentProbe;
        // PickGoodLocation may replace CurrentProbe through the ref parameter, so prevProbe holds
        // the probe from before this call for the comparison below.
        if (LocationPicker.PickGoodLocation(this.transform.position, ref CurrentProbe, out newNavTarget, forceChange)) {
            // Time accumulates only while standing and only on calls where a location was found,
            // so the stay-in-place wait measures time spent standing.
            if (MovementType == Movement.Standing) {
                timeSinceLastNavTargetChange += Time.deltaTime;
            }
            // The agent is moved only on the first pick, on a strictly better tactical score, or
            // on a requested refresh. The old probe is freed and the new one claimed so two
            // enemies do not take the same spot.
            if (prevProbe == null || prevProbe.TacticalUtility < CurrentProbe.TacticalUtility || RefreshNavigationTarget) {
                NavigationTarget.position = newNavTarget;
                _agent.SetDestination(NavigationTarget.position);
                if (prevProbe != null) {
                    prevProbe.IsTaken = false;
                }
                CurrentProbe.IsTaken = true;
                this.SetMovement(Movement.Running);
                timeSinceLastNavTargetChange = 0;
            }
            RefreshNavigationTarget = false;
        } else {
            // Resetting when no location is found stops a forced change from firing straight after
            // the picker fails.
            timeSinceLastNavTargetChange = 0;
        }
    }

    public void ReleaseProbe() {
        // Frees the claim so other enemies may pick the spot. The reference itself is kept.
        if (CurrentProbe != null) {
            CurrentProbe.IsTaken = false;
        }
    }
    /// <summary>
    /// Variant for defensive gunmen that keeps at least minimumDistance from the ground point under
    /// the player. Its force threshold is a fixed 0.5 seconds, and the timer grows whenever a
    /// location is found, whatever the movement. It does not change probe claims, movement type or
    /// RefreshNavigationTarget.
    /// </summary>
    public void OptimalPointNavigation(float minimumDistance, bool forceChange = false) {
        if (!forceChange) {
            forceChange = (timeSinceLastNavTargetChange > 0.5f);
        }
        Vector3 newNavTarget = Vector3.zero;
        EnvironmentProbe prevProbe = CurrentProbe;
        // The player's ground position is used so the distance is measured at floor level rather
        // than from the player transform's height.
        if (LocationPicker.PickNearestGoodLocation(this.transform.position, ref CurrentProbe, minimumDistance, GetGroundPosition(Player.transform.position), out newNavTarget, forceChange)) {
            timeSinceLastNavTargetChange += Time.deltaTime;
            if (prevProbe == null || prevProbe.TacticalUtility < CurrentProbe.TacticalUtility) {
                NavigationTarget.position = newNavTarget;
                _agent.SetDestination(NavigationTarget.position);
            }
        } else {
            timeSinceLastNavTargetChange = 0;
        }
    }

    public void RandomNavPointNavigation() {
        // Wandering gives up any tactical probe claim before choosing random points.
        if (CurrentProbe != null) {
            CurrentProbe.IsTaken = false;
            CurrentProbe = null;
        }
        // A new random point is drawn only after the current one is reached, within 2 m
        // horizontally and 1 m vertically. The destination is still re-sent on every call.
        if (ReachedTransform(NavigationTarget)) {
            NavigationTarget.position = AIEnvironment.Instance.PickRandomLocation(this.transform.position, out CurrentProbe);
        }
        this._agent.SetDestination(this.NavigationTarget.position);
    }

    public void RandomNavPointNavigationForcedReroll() {
        // Zeroing the abandoned probe's utility, as well as freeing it, makes it score lowest in
        // later comparisons.
        if (CurrentProbe != null) {
            CurrentProbe.IsTaken = false;
            CurrentProbe.TacticalUtility = 0f;
            CurrentProbe = null;
        }
        NavigationTarget.position = AIEnvironment.Instance.PickRandomLocation(this.transform.position, out CurrentProbe);
        _agent.SetDestination(NavigationTarget.position);
    }

    public void RandomWorstNavPointNavigation() {
        if (CurrentProbe != null) {
            CurrentProbe.IsTaken = false;
            CurrentProbe = null;
        }
        // Chooses the location the environment rates worst, which PanicRunBehaviour uses as its
        // flight target.
        NavigationTarget.position = AIEnvironment.Instance.PickWorstLocation(transform.position, out CurrentProbe);
        _agent.SetDestination(NavigationTarget.position);
    }

    public void GetAwayFromPlayer() {
        if (CurrentProbe != null) {
            CurrentProbe.IsTaken = false;
            CurrentProbe = null;
        }
        // The target is three times the sum of the unit away-direction and a random point within a
        // unit circle, so it lies 0 to 6 m away. Example: enemy at origin, player at (0,0,-4),
        // random (0.5,-0.2) gives (0.5,0,0.8) and a target of (1.5,0,2.4).
        Vector3 AwayFromPlayerVector = (this.transform.position - Player.transform.position).normalized * 1f;
        Vector2 randomPoint = UnityEngine.Random.insideUnitCircle;
        AwayFromPlayerVector = new Vector3(AwayFromPlayerVector.x + randomPoint.x, AwayFromPlayerVector.y, AwayFromPlayerVector.z + randomPoint.y);
        NavigationTarget.position = this.transform.position + (AwayFromPlayerVector * 3);
        _agent.SetDestination(NavigationTarget.position);
    }

    public bool ReachedGameObject(GameObject destination) {
        // Full 3D distance with a fixed 3 m radius, unlike ReachedTransform which separates
        // height.
        if (Vector3.Distance(this.transform.position, destination.transform.position) < 3f) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Horizontal distance must be under distance and height difference under 1 m. Example with the
    /// default 2: 1.5 m away and 0.8 m higher counts as reached; the same spot 1.2 m higher does
    /// not.
    /// </summary>
    public bool ReachedTransform(Transform destination, float distance = 2f) {
        Vector3 myPosition = this.transform.position;
        Vector3 destinationPos = destination.position;
        float HeightDifference = Mathf.Abs(myPosition.y - destinationPos.y);
        myPosition.y = 0.0f;
        destinationPos.y = 0.0f;
        float DistanceToDestination = Vector3.Distance(myPosition, destinationPos);
        if (DistanceToDestination < distance && HeightDifference < 1f) {
            return true;
        }
        return false;
    }

    public bool ReachedPoint(Vector3 destination, float distance = 0.2f) {
        // Plain 3D distance check with a tight 0.2 m default.
        if (Vector3.Distance(this.transform.position, destination) < distance) {
            return true;
        }
        return false;
    }

    public bool ReachedCurrentNavigationTarget() {
        if (ReachedTransform(NavigationTarget)) {
            return true;
        }
        return false;
    }

    public bool ReachedCurrentNavigationTarget(float distance) {
        if (ReachedTransform(NavigationTarget, distance)) {
            return true;
        }
        return false;
    }

    public void SetNavigationTarget(Vector3 target) {
        NavigationTarget.position = target;
        _agent.SetDestination(target);
    }

    public void DrawAgentPath() {
        DrawPath(_agent.path, Color.yellow);
    }

    /// <summary>
    /// Draws the given path's corners.
    /// </summary>
    public void DrawPath(NavMeshPath path, Color col) {
        // Draws one segment per pair of consecutive corners. A path with fewer than two corners
        // draws nothing.
        for (int i = 0; i < path.corners.Length - 1; i++)
            Debug.DrawLine(path.corners[i], path.corners[i + 1], col);
    }

    public void GoAroundPlayer() {
        // V is the horizontal unit direction from player to enemy. Crossing it with straight up or
        // down gives a 1 m sideways step. Example: V=(1,0,0) with up gives (0,0,1).
        Vector3 V = this.transform.position - Player.position;
        V.y = 0;
        V.Normalize();

        Vector3 CrossVec = Vector3.Cross(V, crossVec);

        NavMeshHit hit;
        // Area mask 1 selects only navmesh area index 0, and the point must lie within 0.25 m of
        // the step.
        bool ret = NavMesh.SamplePosition(this.transform.position + CrossVec, out hit, 0.25f, 1);

        // If that side is off the mesh, the side flips and the flip timer restarts so
        // UpdateCrossVec does not flip it straight back. If both sides fail, the enemy targets its
        // own position and is not set to run.
        if (!ret) {
            crossVec.y = -crossVec.y;
            crossVecElapsedTime = 0;
            CrossVec = Vector3.Cross(V, crossVec);
            ret = NavMesh.SamplePosition(this.transform.position + CrossVec, out hit, 0.25f, 1);
            if (!ret) {
                hit.position = this.transform.position;
            }
        }
        if (ret) {
            this.SetMovement(Movement.Running);
        }
        if (CurrentProbe != null) {
            CurrentProbe.IsTaken = false;
            CurrentProbe = null;
        }
        NavigationTarget.position = hit.position;
        _agent.SetDestination(NavigationTarget.position);
    }

    /// <summary>
    /// Sample point for GoToPlayer and reference point for GoAwayFromPlayer, taken 1.6 m below the
    /// Player transform.
    /// </summary>
    public Vector3 PlayerPosition {//Substract approximate player center
        get { return Player.transform.position - new Vector3(0f, 1.6f, 0f); }
    }

    public void GoToPlayer() {
        NavMeshHit hit;
        hit = new NavMeshHit();
        // The player point must be within 1 m of any navmesh area to be used directly.
        bool ret = NavMesh.SamplePosition(PlayerPosition, out hit, 1f, NavMesh.AllAreas);

        if (ret) {
            // The destination is reset only when the sampled point changes, which avoids
            // re-pathing every frame while the player stands still. Chasing the player gives up
            // any tactical probe claim.
            if (NavigationTarget.position != hit.position) {
                NavigationTarget.position = hit.position;
                _agent.SetDestination(NavigationTarget.position);
                // Makes the next DefensiveGunAttackBehaviour location update force a fresh point
                // after a chase.
                forceNavPointReroll = true;
                this.SetMovement(Movement.Running);
                if (CurrentProbe != null) {
                    CurrentProbe.IsTaken = false;
                    CurrentProbe = null;
                }
            }
        } else {
            // If the player is more than 1 m from the mesh, falls back to a forced tactical pick
            // with a 2-second stay threshold.
            OptimalPointNavigation(true, 2f);
        }
    }

    public void GoAwayFromPlayer() {
        // V is not normalized before the cross product, so the sideways and away parts have equal
        // length and the sum points 45 degrees between them. Example: enemy 2 m along +x from the
        // player's feet with crossVec up gives (0,0,2)+(2,0,0), normalized to (0.71,0,0.71); the
        // target is 1 m away along that.
        Vector3 V = transform.position - PlayerPosition;
        V.y = 0;
        Vector3 CrossVec = Vector3.Cross(V, crossVec);
        CrossVec += V;
        CrossVec.Normalize();
        NavigationTarget.position = this.transform.position + CrossVec;
        _agent.SetDestination(NavigationTarget.position);

        if (CurrentProbe != null) {
            CurrentProbe.IsTaken = false;
            CurrentProbe = null;
        }
    }

    public static float GetPathLenght(NavMeshPath path) {
        float lenght = 0.0f;

        // Sums the segment lengths between consecutive corners. Example: corners (0,0,0), (3,0,0),
        // (3,0,4) give 3+4=7. A path with no corners gives 0.
        for (int i = 0; i < path.corners.Length - 1; i++) {
            lenght += (path.corners[i] - path.corners[i + 1]).magnitude;
        }
        return lenght;
    }
    
    #endregion

    #region BehaviourTree

    public void ReevaluateBehaviourTree() {
        // Also reached through CoreBT's last child, which restarts the tree whenever nothing
        // earlier in the root selector succeeds.
        BehaviourTree.Reset();
    }

    public void ReevaluateBehaviourTreeNextFrame() {
        // Only raises the flag. Behaviours call this where they want the tree re-run on a later
        // frame rather than reset mid-evaluation.
        reevaluateNextFrame = true;
    }

    #region Implementation
    /// <summary>
    /// One instance of each subclass is shared by every controller, so behaviours hold no per-enemy
    /// state; everything they change lives on the controller passed in.
    /// </summary>
    public abstract class Behaviour {
        public virtual void OnEnter(BriraroAiController controller) {

        }
        public virtual Status OnRun(BriraroAiController controller) {
            // A subclass that does not override OnRun reports Error.
            return Status.Error;
        }
        public virtual void OnExit(BriraroAiController controller, Status status) {

        }

        public static Status InvokeImplementedAction(System.Type behaviourClass, BriraroAiController controller) {
            // On a switch to a different class, the running behaviour is exited with Failure
            // before the new one is entered. Calling the same class again does not re-enter it.
            if (controller.CurrentBehavior == null || controller.CurrentBehavior != behaviourClass) {
                if (controller.CurrentBehavior != null) {
                    _behaviours[controller.CurrentBehavior].OnExit(controller,Status.Failure);
                }
                controller.CurrentBehavior = behaviourClass;
                _behaviours[controller.CurrentBehavior].OnEnter(controller);
            }

            Status onRunStatus = _behaviours[controller.CurrentBehavior].OnRun(controller);
            // A finished behaviour is exited with its own status and forgotten, so the next call
            // to the same action enters it afresh. Running keeps it current. Example: WanderAction
            // returns Running each frame; a later MeleeChaseAction exits Wander with Failure and
            // enters MeleeChase.
            if (onRunStatus == Status.Failure || onRunStatus == Status.Success) {
                _behaviours[controller.CurrentBehavior].OnExit(controller, onRunStatus);
                controller.CurrentBehavior = null;
            }
            return onRunStatus;
        }
    }

    /// <summary>
    /// Static table from behaviour class to its single shared instance, filled once by
    /// SetupBehaviours.
    /// </summary>
    private static Dictionary<System.Type, Behaviour> _behaviours = new Dictionary<System.Type, Behaviour>();
    private static bool _staticSetup = false;

    private static void SetupBehaviours() {
        if (!_staticSetup) {
            // Scans the assembly once for every concrete subclass of Behaviour, nested ones
            // included, and creates each with its parameterless constructor. Derived classes such
            // as DefensiveGunAttackBehaviour get their own entries, because lookup uses the exact
            // type.
            IEnumerable<Type> behaviourTypes = Assembly.GetAssembly(typeof(Behaviour)).GetTypes()
                .Where(myType => myType.IsClass && !myType.IsAbstract && myType.IsSubclassOf(typeof(Behaviour)));
            foreach (Type behaviourType in behaviourTypes) {
                _behaviours.Add(behaviourType, (Behaviour)Activator.CreateInstance(behaviourType));
            }
            _staticSetup = true;
        }
    }

    /// <summary>
    /// Each ...Action method is a tree leaf callback that runs one behaviour class through
    /// InvokeImplementedAction and returns its status to the tree.
    /// </summary>
    public Status PanicRunAction() {
        return Behaviour.InvokeImplementedAction(typeof(PanicRunBehaviour), this);
    }

    public Status HideAction() {
        return Behaviour.InvokeImplementedAction(typeof(HideBehaviour), this);
    }

    public Status StunnedAction() {
        return Behaviour.InvokeImplementedAction(typeof(StunnedBehaviour), this);
    }

    public Status WanderAction() {
        return Behaviour.InvokeImplementedAction(typeof(WanderBehaviour), this);
    }

    public Status WeaponPickupAction() {
        return Behaviour.InvokeImplementedAction(typeof(WeaponPickupBehaviour), this);
    }

    public Status MeleeChaseAction() {
        return Behaviour.InvokeImplementedAction(typeof(MeleeChaseBehaviour), this);
    }

    public Status MeleeAttackAction() {
        return Behaviour.InvokeImplementedAction(typeof(MeleeAttackBehaviour), this);
    }

    public Status MeleeGunAttackAction() {
        return Behaviour.InvokeImplementedAction(typeof(MeleeGunAttackBehaviour), this);
    }

    public Status MeleeWeaponChaseAction() {
        return Behaviour.InvokeImplementedAction(typeof(MeleeWeaponChaseBehaviour), this);
    }

    public Status MeleeWeaponAttackAction() {
        return Behaviour.InvokeImplementedAction(typeof(MeleeWeaponAttackBehaviour), this);
    }

    public Status SeekAction() {
        return Behaviour.InvokeImplementedAction(typeof(SeekBehaviour), this);
    }

    public Status KeepDistanceToPlayerAction() {
        return Behaviour.InvokeImplementedAction(typeof(KeepDistanceToPlayerBehaviour), this);
    }

    public Status GunAttackAction() {
        return Behaviour.InvokeImplementedAction(typeof(GunAttackBehaviour), this);
    }

    public Status DefensiveGunAttackAction() {
        return Behaviour.InvokeImplementedAction(typeof(DefensiveGunAttackBehaviour), this);
    }

    public Status WalkToCampingPointAction() {
        return Behaviour.InvokeImplementedAction(typeof(WalkToCampingPointBehaviour), this);
    }

    public Status GoToCampingPointAction() {
        return Behaviour.InvokeImplementedAction(typeof(GoToCampingPointBehaviour), this);
    }

    public Status StandStillAction() {
        return Behaviour.InvokeImplementedAction(typeof(StandStillBehaviour), this);
    }

    public Status StandStillGunAttackAction() {
        return Behaviour.InvokeImplementedAction(typeof(StandStillGunAttackBehaviour), this);
    }

    public Status StandStillGunAttackAction2() {
        return Behaviour.InvokeImplementedAction(typeof(StandStillGunAttackBehaviour2), this);
    }

    public Status AimAtPlayerAction() {
        return Behaviour.InvokeImplementedAction(typeof(AimAtPlayerBehaviour), this);
    }

    public Status AimBelowPlayerAction() {
        return Behaviour.InvokeImplementedAction(typeof(AimBelowPlayerBehaviour), this);
    }

    public Status AimAction(Transform transform) {
        // Parameters are stored on the controller before dispatch because the shared behaviour
        // instance can only read them from there.
        aimTransform = transform;
        return Behaviour.InvokeImplementedAction(typeof(AimBehaviour), this);
    }

    public Status AimAndWaitAction(Transform transform) {
        aimTransform = transform;
        return Behaviour.InvokeImplementedAction(typeof(AimAndWaitBehaviour), this);
    }

    public Status SingleShotAction(Transform transform) {
        aimTransform = transform;
        return Behaviour.InvokeImplementedAction(typeof(SingleShotBehaviour), this);
    }

    public Status HackerAction(Transform lookAt) {
        HackerLookAt = lookAt;
        return Behaviour.InvokeImplementedAction(typeof(HackerBehaviour), this);
    }

    public Status GoToPointAction(Transform target) {
        customNavTargetTransform = target;
        return Behaviour.InvokeImplementedAction(typeof(GoToPointBehaviour), this);
    }

    public Status TurnRightAction() {
        return Behaviour.InvokeImplementedAction(typeof(TurnRightBehaviour), this);
    }

    public Status TurnLeftAction() {
        return Behaviour.InvokeImplementedAction(typeof(TurnLeftBehaviour), this);
    }

    public class PanicRunBehaviour : Behaviour {
        /// <summary>
        /// Runs toward the worst-rated location with the weapon lowered, facing the direction of
        /// travel, and succeeds on arrival within ReachedTransform's default 2 m.
        /// </summary>
        public override void OnEnter(BriraroAiController controller) {
            controller.SetMovement(Movement.Running);
            controller.WeaponLower();
            controller.SetBodyFocusToForward();
            controller.RandomWorstNavPointNavigation();
            controller.StopLooking();
        }
        public override Status OnRun(BriraroAiController controller) {
            if (controller.ReachedTransform(controller.NavigationTarget)) {
                return Status.Success;
            }
            return Status.Running;
        }
    }
    public class HideBehaviour : Behaviour {
        /// <summary>
        /// Crouches in place and never finishes on its own. The tree has to switch away from it.
        /// </summary>
        public override void OnEnter(BriraroAiController controller) {
            controller.OnStun();
            controller._animator.animator.SetBool("Crouch", true);
            controller.SetMovement(Movement.Standing);
            controller.WeaponLower();
            controller.SetBodyFocusToForward();
            controller.StopLooking();
        }
        public override Status OnRun(BriraroAiController controller) {
            return Status.Running;
        }
    }

    public class StunnedBehaviour : Behaviour {
        /// <summary>
        /// Marks the enemy aware and launches the rigidbody once toward stunDestination at
        /// StunWalkSpeed. Stun has already put the enemy into brick mode.
        /// </summary>
        public override void OnEnter(BriraroAiController controller) {
            controller.IsAware = true;
            controller.GetComponent<Rigidbody>().velocity = (controller.stunDestination - controller.transform.position).normalized * controller.StunWalkSpeed;

            controller.StopLooking();
        }
        public override Status OnRun(BriraroAiController controller) {
            // Snaps to the ground or, if the enemy has left it, kills the enemy through
            // UpdateBrickGrounding, before the timer is read.
            controller.UpdateBrickGrounding();
            controller.StunTimer -= Time.deltaTime;
            if (!controller.IsStunned()) {

                return Status.Success;
            }
            return Status.Running;
        }
        public override void OnExit(BriraroAiController controller, Status status) {
            // Setting the timer to -1 makes IsStunned false even when the behaviour is left early
            // with Failure. Agent control is restored before OnStunEnd handlers run.
            controller.StunTimer = -1;

            controller.DisableBrickMode();
            if (controller != null && controller.OnStunEnd != null) {
                controller.OnStunEnd();
            }
        }
    }

    public class WanderBehaviour : Behaviour {
        /// <summary>
        /// Cycle: walk to a random point, then either pick a new point at once or pause for 5 to 10
        /// seconds, chosen 50/50. It never finishes on its own.
        /// </summary>
        public override void OnEnter(BriraroAiController controller) {
            controller.SetMovement(Movement.Walking);
            controller.RandomNavPointNavigation();
            controller.WeaponLower();
            controller.SetBodyFocusToForward();
            controller.StopLooking();
        }

        public override Status OnRun(BriraroAiController controller) {
            // While a pause is set, time counts in unscaled seconds, so slow motion does not
            // stretch the pause. When it ends, a forced reroll picks a fresh point.
            if (controller.standingTime != 0) {
                controller.elapsedStandingTime += Time.unscaledDeltaTime;
                if (controller.elapsedStandingTime >= controller.standingTime) {
                    controller.RandomNavPointNavigationForcedReroll();
                    controller.elapsedStandingTime = 0f;
                    controller.standingTime = 0;
                }
            } else if (controller.ReachedTransform(controller.NavigationTarget)) {
                ShouldIStayOrShouldIGoNow(controller);
            } else if (controller._agent.velocity.magnitude == 0f) {
                NavMeshPath path = new NavMeshPath();
                NavMesh.CalculatePath(controller.transform.position, controller.NavigationTarget.position, NavMesh.AllAreas, path);
                if (path.status != NavMeshPathStatus.PathComplete) {
                    ShouldIStayOrShouldIGoNow(controller);
                }
            }

            return Status.Running;
        }

        public void ShouldIStayOrShouldIGoNow(BriraroAiController controller) {
            // Even chance: reroll now, or wait 5 to 10 seconds before the next forced reroll.
            if (UnityEngine.Random.Range(0.0f, 1.0f) < 0.5f) {
                controller.RandomNavPointNavigationForcedReroll();
                controller.elapsedStandingTime = 0f;
                controller.standingTime = 0;
            } else {
                controller.elapsedStandingTime = 0f;
                controller.standingTime = UnityEngine.Random.Range(5.0f, 10.0f);
            }
        }
    }

    public class WeaponPickupBehaviour : Behaviour {
        /// <summary>
        /// Routes to the reserved pickup and looks at it. Beyond 3 m of path the body faces the
        /// direction of travel; closer in it faces the pickup.
        /// </summary>
        public override void OnEnter(BriraroAiController controller) {
            if (controller.gunToPickup != null) {
                controller.gunToPickupPrevPosition = controller.gunToPickup.transform.position;
                controller.NavigationTarget.position = controller.gunToPickup.transform.position;
                controller._agent.SetDestination(controller.NavigationTarget.position);
                controller.SetMovement(Movement.Running);
                controller.StartLookingAt(controller.gunToPickup.transform);
                if (controller._agent.remainingDistance > 3f) {
                    controller.SetBodyFocusToForward();
                } else {
                    controller.SetBodyFocus(controller.gunToPickup.transform);
                }
            }
            controller.weaponPicked = false;
        }
        public override Status OnRun(BriraroAiController controller) {
            Status status = Status.Failure;

            // Continues only while the pickup exists, can still be reached or followed, is active,
            // and its GunPickup is enabled. Otherwise status stays Failure.
            if (controller != null && controller.gunToPickup != null && UpdateTargetPosition(controller) && controller.gunToPickup.activeSelf && controller.gunToPickup.GetComponent<GunPickup>().isActiveAndEnabled) {
                if (controller._agent.remainingDistance > 3f) {
                    controller.SetBodyFocusToForward();
                } else {
                    controller.SetBodyFocus(controller.gunToPickup.transform);
                }
                // weaponPicked is set by the animator callback after the weapon has been equipped,
                // so success asks for a tree re-evaluation to pick up the new weapon's branch.
                if (controller.weaponPicked) {
                    controller.ReevaluateBehaviourTreeNextFrame();
                    status = Status.Success;
                } else {
                    // Distance is measured from a point 1 m above the enemy's feet. OnGrab fires
                    // on every frame within 1.5 m, not just the first.
                    Vector3 tempPos = controller.transform.position;
                    tempPos.y++;
                    float tempDist = Vector3.Distance(tempPos, controller.gunToPickup.transform.position);
                    if (tempDist < 1.5f && controller.OnGrab != null) {
                        controller.OnGrab.Invoke(controller.gunToPickup.transform);
                    }
                    if (tempDist < 1.5f) {
                        controller.grabTimer += Time.deltaTime;
                        // The grab has 1.5 seconds within range to complete. At 60 fps that is
                        // about 90 frames before it gives up with Failure.
                        status = (controller.grabTimer > 1.5f) ? Status.Failure : Status.Running;
                    } else {
                        status = Status.Running;
                    }
                }
            }
            // Any failure releases the reservation and forgets the pickup, so a later WantsPickup
            // check may choose again.
            if (status == Status.Failure) {
                if (controller.gunToPickup != null) {
                    controller.gunToPickup.GetComponent<GunPickup>().IsReserved = false;
                }
                controller.gunToPickup = null;
            }
            return status;
        }

        /// <summary>
        /// Fails if the pickup is more than 5 m from navmesh area 0. The agent is re-pathed only
        /// when the pickup has moved. A moved pickup with no complete path fails and asks for
        /// re-evaluation.
        /// </summary>
        protected bool UpdateTargetPosition(BriraroAiController controller) {
            bool result = true;

            NavMeshHit hit;

            bool ret = NavMesh.SamplePosition(controller.gunToPickup.transform.position, out hit, 5f, 1);
            if (!ret) {
                result = false;
            } else {
                if (controller.gunToPickupPrevPosition != controller.gunToPickup.transform.position) {
                    NavMeshPath path = new NavMeshPath();
                    NavMesh.CalculatePath(controller.transform.position, controller.gunToPickup.transform.position, NavMesh.AllAreas, path);
                    if (path.status == NavMeshPathStatus.PathComplete) {
                        controller.NavigationTarget.position = controller.gunToPickup.transform.position;
                        controller._agent.SetDestination(controller.NavigationTarget.position);
                        controller.gunToPickupPrevPosition = controller.gunToPickup.transform.position;
                    } else {
                        controller.ReevaluateBehaviourTreeNextFrame();
                        result = false;
                    }
                }
            }
            return result;
        }
        public override void OnExit(BriraroAiController controller, Status status) {
            // Success keeps the reservation because the pickup has already been consumed by
            // PickupWeaponPickup. OnGrabEnd is raised with null on every exit.
            if (status != Status.Success && controller.gunToPickup != null) {
                controller.gunToPickup.GetComponent<GunPickup>().IsReserved = false;
            }
            controller.grabTimer = 0f;
            if (controller != null && controller.OnGrabEnd != null) {
                controller.OnGrabEnd(null);
            }
        }
    }

    public class MeleeChaseBehaviour : Behaviour {
        /// <summary>
        /// Raises the guard and runs at the player. At entry the body faces the player within 5 m
        /// of remaining path; while running the threshold is 3 m.
        /// </summary>
        public override void OnEnter(BriraroAiController controller) {
            controller.SetMovement(Movement.Running);
            controller.guard = true;
            controller.GoToPlayer();
            if (controller._agent.remainingDistance > 5f) {
                controller.SetBodyFocusToForward();
                controller.StopLooking();
            } else {
                controller.SetBodyFocusToPlayer();
                controller.StartLookingAt(Player);
            }

        }
        public override Status OnRun(BriraroAiController controller) {
            controller.GoToPlayer();
            if (controller._agent.remainingDistance > 3f) {
                controller.SetBodyFocusToForward();
                controller.StopLooking();
            } else {
                controller.SetBodyFocusToPlayer();
                controller.StartLookingAt(Player);
            }
            // Success needs the player within MeleeAttackDistance horizontally and within 45
            // degrees of the enemy's forward.
            Vector3 V1 = controller.transform.position;
            Vector3 V2 = Player.position;
            V1.y = 0.0f;
            V2.y = 0.0f;
            float V1V2Distance = Vector3.Distance(V1, V2);

            float angle;
            bool isPlayerInFront = controller.PlayerIsInFrontOfEnemy(45f, out angle);

            if (V1V2Distance <= controller.MeleeAttackDistance && isPlayerInFront) {
                return Status.Success;
            } else {
                return Status.Running;
            }
        }
        public override void OnExit(BriraroAiController controller, Status status) {
            controller.guard = false;
        }
    }

    public class MeleeAttackBehaviour : Behaviour {
        /// <summary>
        /// Unless a punch is already playing, stops shooting and sets ShootHappened on the weapon
        /// at entry.
        /// </summary>
        public override void OnEnter(BriraroAiController controller) {
            controller.SetMovement(Movement.Running);
            controller.SetAimTargetAtPlayer();
            controller.SetBodyFocusToPlayer();
            controller.StopLooking();
            if (!controller.IsInPunchAnim) {
                controller._animator.StopShooting();
                controller.weapon.ShootHappened = true;
            }
            controller.guard = true;
        }
        public override Status OnRun(BriraroAiController controller) {
            if (MainDebug.active) {
                DebugText.WriteLine("controller.IsInPunchAnim " + controller.IsInPunchAnim);
            }
            if (controller != null && controller.weapon != null) {
                Vector3 V1 = controller.weapon.transform.position;
                Vector3 V2 = Player.position;
                // Height is ignored only when the weapon and the player are within 1 m vertically.
                // Otherwise the full 3D distance is used, so a player well above or below stays
                // out of range.
                if (Mathf.Abs(V1.y - V2.y) < 1.0f) {
                    V1.y = 0.0f;
                    V2.y = 0.0f;
                }
                float D = Vector3.Distance(V1, V2);

                float angle;
                bool isPlayerInFront = controller.PlayerIsInFrontOfEnemy(45f, out angle);
                // When standing with the player outside the 45-degree cone, the sign of the signed
                // angle picks which turn animation to play.
                if (!isPlayerInFront && controller.MovementType == Movement.Standing) {
                    if (Mathf.Sign(angle) > 0f) {
                        controller._animator.TurnLeft();
                    } else {
                        controller._animator.TurnRight();
                    }
                }
                // The attack keeps running while the player is in range and in front, or while a
                // punch is playing. Otherwise it fails and the tree falls back.
                if (((D <= controller.MeleeAttackDistance) && isPlayerInFront) || controller.IsInPunchAnim) {
                    if (!controller.IsInPunchAnim && !PlayerActions.CURRENT.IsDead()) {
                        if (!PlayerActions.CURRENT.IsDead()) {
                            controller.weapon.ShootHappened = true;
                        } else {
                            controller.IsAware = false;
                            controller.SetMovement(Movement.Standing);
                            controller.ReevaluateBehaviourTreeNextFrame();
                            return Status.Success;
                        }
                    }
                } else {
                    return Status.Failure;
                }

                controller.GoToPlayer();
                // A kill lands only during the animator's melee damage window and within 0.75 m of
                // the weapon.
                if (controller._animator.MeleeDamage && D < 0.75f) {
                    PlayerActions.ShakeGlowReaction(0.1f);
                    PlayerActions.CURRENT.Kill(controller.transform.position + (Vector3.up * 1.6f), false);
                }
            }


            return Status.Running;
        }
        public override void OnExit(BriraroAiController controller, Status status) {
            controller.guard = false;
        }
    }

    public class MeleeGunAttackBehaviour : Behaviour {
        /// <summary>
        /// Stands still, enters the melee layer of the animator and raises the guard.
        /// </summary>
        public override void OnEnter(BriraroAiController controller) {
            controller.SetMovement(Movement.Standing);
            controller.SetAimTargetAtPlayer();
            controller.SetBodyFocusToPlayer();
            controller._animator.EnterMelee();
            controller.StopLooking();
            if (!controller.IsInPunchAnim) {
                controller.weapon.ShootHappened = true;
            }
            controller.guard = true;
        }
        public override Status OnRun(BriraroAiController controller) {
            // Fails at once when the player leaves MeleeGunAttackDistance, before any turning or
            // attack.
            if (!controller.IsPlayerInMeleeGunattackDistance()) {
                return Status.Failure;
            }
            if (controller != null && controller.weapon != null) {
                float angle;
                bool isPlayerInFront = controller.PlayerIsInFrontOfEnemy(45f, out angle);
                if (!isPlayerInFront) {
                    if (Mathf.Sign(angle) > 0f) {
                        controller._animator.TurnLeft();
                    } else {
                        controller._animator.TurnRight();
                    }
                }

                if (!controller.IsInPunchAnim && !PlayerActions.CURRENT.IsDead() && isPlayerInFront) {
                    if (!PlayerActions.CURRENT.IsDead()) {
                        controller.weapon.ShootHappened = true;
                    } else {
                        controller.IsAware = false;
                        controller.SetMovement(Movement.Standing);
                        controller.ReevaluateBehaviourTreeNextFrame();
                        return Status.Success;
                    }
                }
                Vector3 V1 = controller.weapon.transform.position;
                Vector3 V2 = Player.position;
                if (Mathf.Abs(V1.y - V2.y) < 1.0f) {
                    V1.y = 0.0f;
                    V2.y = 0.0f;
                }
                float D = Vector3.Distance(V1, V2);
                // Same kill rule as MeleeAttackBehaviour but with a tighter 0.5 m reach.
                if (controller._animator.MeleeDamage && D < 0.5f) {
                    PlayerActions.ShakeGlowReaction(0.1f);
                    PlayerActions.CURRENT.Kill(controller.transform.position + (Vector3.up * 1.6f), false);
                }
            }
            return Status.Running;
        }
        public override void OnExit(BriraroAiController controller, Status status) {
            // Leaves the melee layer and resets the weapon's attack delay on every exit.
            controller._animator.ExitMelee();
            controller.weapon.ResetAttackDelay();
            controller.guard = false;
        }
    }


    public class MeleeWeaponChaseBehaviour : Behaviour {
        /// <summary>
        /// Runs at the player while looking at them. Only a KatanaPejAiWeapon can finish it:
        /// success when the player's ground point is within the katana's AttackDistance and inside
        /// the 45-degree cone.
        /// </summary>
        public override void OnEnter(BriraroAiController controller) {
            controller.standsStillWhileShooting = false;
            controller.SetMovement(Movement.Running);
            controller.SetAimTargetAtPlayer();
            controller.SetBodyFocusToPlayer();
            controller.StartLookingAt(Player);
        }
        public override Status OnRun(BriraroAiController controller) {
            controller.GoToPlayer();
            KatanaPejAiWeapon katanaWeapon = controller.weapon as KatanaPejAiWeapon;
            if (katanaWeapon != null) {
                float angle;
                bool isPlayerInFront = controller.PlayerIsInFrontOfEnemy(45f, out angle);
                if (Vector3.Distance(controller.transform.position, controller.GetGroundPosition(BriraroAiController.Player.position)) <= katanaWeapon.AttackDistance && isPlayerInFront) {
                    return Status.Success;
                }
            }
            return Status.Running;
        }
    }

    public class MeleeWeaponAttackBehaviour : Behaviour {
        public override void OnEnter(BriraroAiController controller) {
            controller.weapon.ShootHappened = true;
            controller.standsStillWhileShooting = false;
            controller.SetAimTargetAtPlayer();
            controller.SetBodyFocusToPlayer();
            controller.StopLooking();
        }
        public override Status OnRun(BriraroAiController controller) {
            // Keeps closing in every frame while attacking, and turns in place when standing with
            // the player outside the cone.
            controller.GoToPlayer();
            float angle;
            bool isPlayerInFront = controller.PlayerIsInFrontOfEnemy(45f, out angle);
            if (!isPlayerInFront && controller.MovementType == Movement.Standing) {
                if (Mathf.Sign(angle) > 0f) {
                    controller._animator.TurnLeft();
                } else {
                    controller._animator.TurnRight();
                }
            }
            KatanaPejAiWeapon katanaWeapon = controller.weapon as KatanaPejAiWeapon;
            if (katanaWeapon != null) {
                // Distance is measured to the ground point under the player. Leaving
                // AttackDistance or the cone fails the attack.
                if (Vector3.Distance(controller.transform.position, controller.GetGroundPosition(BriraroAiController.Player.position)) > katanaWeapon.AttackDistance || !isPlayerInFront) {
                    return Status.Failure;
                }
            }
            if (!controller.IsInHitAnim) {
                controller.weapon.ShootHappened = true;
            }

            // During the damage window the katana tests its hit against the player's
            // CustomCollider. A hit kills the player, clears awareness and ends with Success.
            if (controller._animator.MeleeWeaponDamage) {
                if (katanaWeapon.CheckDamage(PlayerActions.CURRENT.GetComponentInChildren<CustomCollider>())) {
                    PlayerActions.ShakeGlowReaction(0.1f);
                    PlayerActions.CURRENT.Kill(controller.transform.position + (Vector3.up * 1.6f), false);
                    controller.IsAware = false;
                    controller.SetMovement(Movement.Standing);
                    controller.ReevaluateBehaviourTreeNextFrame();
                    return Status.Success;
                }
            }
            return Status.Running;
        }
    }
    public class SeekBehaviour : Behaviour {
        /// <summary>
        /// Searches with the weapon lowered. Entry resets the location picker and requests a
        /// refresh so the first pick always moves the agent.
        /// </summary>
        public override void OnEnter(BriraroAiController controller) {
            controller.SetMovement(Movement.Running);
            controller.SetBodyFocusToPlayer();
            controller.WeaponLower();
            controller.LocationPicker.Reset();
            controller.RefreshNavigationTarget = true;
            controller.StopLooking();
        }
        public override Status OnRun(BriraroAiController controller) {
            // Runs while the player is unseen, repicking every call because the stay threshold is
            // 0. Succeeds once the player is seen in any direction or the sight after-glow is
            // still active.
            if (!controller.CanSeePlayer360()) {
                controller.SetAimTargetAtPlayer();
                controller.Aim();
                controller.OptimalPointNavigation(false, 0f);
                return Status.Running;
            }
            return Status.Success;
        }
    }
    public class KeepDistanceToPlayerBehaviour : Behaviour {
        public override void OnEnter(BriraroAiController controller) {
            controller.SetMovement(Movement.Running);
            controller.SetBodyFocusToPlayer();
            controller.SetAimTargetAtPlayer();
            controller.WeaponPrepare();
            controller.StartLookingAt(Player);
        }
        public override Status OnRun(BriraroAiController controller) {
            // Band check on the 3D distance to the Player transform. Example: with
            // MinimumMeleeDistanceToPlayer 3, under 2 m retreats, over 4 m approaches, and between
            // 2 and 4 m circles. It never finishes on its own.
            float distToPlayer = Vector3.Distance(controller.transform.position, Player.position);

            controller.UpdateCrossVec();
            if (distToPlayer < (controller.MinimumMeleeDistanceToPlayer - 1f)) {
                controller.GoAwayFromPlayer();
            } else if (distToPlayer > (controller.MinimumMeleeDistanceToPlayer + 1f)) {
                controller.GoToPlayer();
            } else {
                controller.GoAroundPlayer();
            }
            return Status.Running;
        }
    }
    public class GunAttackBehaviour : Behaviour {
        /// <summary>
        /// Aims at the player, faces them, and resets the location picker with a forced refresh so
        /// the first repositioning always moves the agent.
        /// </summary>
        public override void OnEnter(BriraroAiController controller) {
            controller.SetAimTargetAtPlayer();
            controller.Aim();
            controller._lookAtTarget = Player;
            controller.SetBodyFocusToPlayer();
            controller.RefreshAimTarget();
            controller.SetMovement(Movement.Running);
            controller.LocationPicker.Reset();
            controller.RefreshNavigationTarget = true;
            controller.StartLookingAt(Player);
        }
        public override Status OnRun(BriraroAiController controller) {
            // Fails as soon as the player is neither visible in any direction nor within the
            // after-glow time.
            if (controller.CanSeePlayer360()) {
                UpdateLocation(controller);
                if (controller.AimTargetComponent.IsTargetInSight()) {
                    controller.WeaponPrepare();
                    GunAttack(controller);
                } else {
                    controller.SetAimTargetAtPlayer();
                    controller.WeaponLower();
                }
                return Status.Running;
            } else {
                return Status.Failure;
            }
        }

        protected virtual void UpdateLocation(BriraroAiController controller) {
            controller.OptimalPointNavigation(false, 2f);
        }
        /// <summary>
        /// Order per frame: wait out any reroll delay, refresh the aim while the weapon is not
        /// nearly ready or its muzzle is blocked, then fire once the weapon is ready and clear and
        /// either mid-series or the aim component is ready. Each shot schedules a reroll 0.05 s
        /// later.
        /// </summary>
        protected virtual void GunAttack(BriraroAiController controller) {
            if (controller.UpdateTargetReroll()) {
                bool _isWeaponInRightPosition = controller.isWeaponInRightPosition();
                if (controller.weapon.GetTimeToReady() > controller.stopAimingTime || !_isWeaponInRightPosition) {
                    controller.RefreshAimTarget();
                }
                controller.Aim();
                if (controller.weapon.IsAttackReady() && _isWeaponInRightPosition) {
                    if (controller.weapon.IsInMiddleOfSeries() || controller.AimTargetComponent.IsReady()) {
                        controller.weapon.Attack(controller.animationAimTarget.position);
                        controller.RerollTarget();
                    }
                }
            }
        }
    }

    public class DefensiveGunAttackBehaviour : GunAttackBehaviour {
        public override void OnEnter(BriraroAiController controller) {
            // Forces a fresh defensive point on the first location update.
            base.OnEnter(controller);
            controller.forceNavPointReroll = true;
        }
        protected override void UpdateLocation(BriraroAiController controller) {
            // Example: with MinimumDistanceToPlayer 10, a player closer than 5 m forces a new
            // point on this call.
            if (Vector3.Distance(controller.transform.position, BriraroAiController.Player.position) < controller.MinimumDistanceToPlayer * 0.5f) {
                controller.forceNavPointReroll = true;
            }
            controller.OptimalPointNavigation(controller.MinimumDistanceToPlayer, controller.forceNavPointReroll);
            controller.forceNavPointReroll = false;
        }
    }

    public class WalkToCampingPointBehaviour : Behaviour {
        /// <summary>
        /// Walks to the closest camping point with the weapon lowered and marks it Checked.
        /// </summary>
        public override void OnEnter(BriraroAiController controller) {
            controller.SetMovement(Movement.Walking);
            controller.CampingPointNavigation();
            controller.WeaponLower();
            controller.SetBodyFocusToForward();
            if (controller.currentCampingPoint != null) {
                controller.currentCampingPoint.Checked = true;
            }
            controller.StopLooking();
        }
        public override Status OnRun(BriraroAiController controller) {
            // Succeeds when no camping point exists, or on arrival within 0.2 m horizontally and 1
            // m vertically.
            if (controller.currentCampingPoint != null && !controller.ReachedCurrentNavigationTarget(0.2f)) {
                return Status.Running;
            }
            return Status.Success;
        }

        public override void OnExit(BriraroAiController controller, Status status) {
            // Only a Failure exit, such as a switch to another behaviour, unmarks the point.
            // Arrival keeps it Checked.
            if (status == Status.Failure) {
                if (controller.currentCampingPoint != null) {
                    controller.currentCampingPoint.Checked = false;
                }
            }
        }
    }

    public class GoToCampingPointBehaviour : GunAttackBehaviour {
        /// <summary>
        /// Runs to the closest camping point and inherits GunAttack so the enemy can shoot on the
        /// way whenever the player is visible.
        /// </summary>
        public override void OnEnter(BriraroAiController controller) {
            controller.CampingPointNavigation();
            if (controller.currentCampingPoint != null) {
                controller.currentCampingPoint.Checked = true;
                controller.SetMovement(Movement.Running);
            }
            if (controller.CanSeePlayer()) {
                controller.SetBodyFocusToPlayer();
            } else {
                controller.SetBodyFocusToForward();
            }
            controller.LocationPicker.Reset();
            controller.RefreshNavigationTarget = true;
            controller.StopLooking();
        }
        public override Status OnRun(BriraroAiController controller) {
            // While travelling, the cone-limited sight decides between facing and shooting at the
            // player and facing the direction of travel with the weapon lowered.
            if (controller.currentCampingPoint != null && !controller.ReachedCurrentNavigationTarget(0.2f)) {
                if (controller.CanSeePlayer()) {
                    controller.SetBodyFocusToPlayer();
                    controller.SetAimTargetAtPlayer();
                    if (controller.AimTargetComponent.IsTargetInSight()) {
                        controller.WeaponPrepare();
                        GunAttack(controller);
                    } else {
                        controller.WeaponLower();
                    }
                } else {
                    controller.SetBodyFocusToForward();
                    controller.WeaponLower();
                }

                return Status.Running;
            }
            return Status.Success;
        }

        public override void OnExit(BriraroAiController controller, Status status) {
            if (status == Status.Failure) {
                if (controller.currentCampingPoint != null) {
                    controller.currentCampingPoint.Checked = false;
                }
            }
        }
    }

    public class StandStillBehaviour : Behaviour {
        /// <summary>
        /// Holds position with the weapon lowered, facing the camping point's BodyFocus, or forward
        /// when there is no point. It never finishes on its own.
        /// </summary>
        public override void OnEnter(BriraroAiController controller) {
            controller.WeaponLower();
            SetBodyFocus(controller);
            controller.StartLookingAt(Player);
            if (controller.currentCampingPoint != null) {
                controller.currentCampingPoint.Checked = true;
            }
        }

        public override Status OnRun(BriraroAiController controller) {
            SetBodyFocus(controller);
            return Status.Running;
        }
        public override void OnExit(BriraroAiController controller, Status status) {
            if (status == Status.Failure) {
                if (controller.currentCampingPoint != null) {
                    controller.currentCampingPoint.Checked = false;
                }
            }
        }
        protected void SetBodyFocus(BriraroAiController controller) {
            if (controller.currentCampingPoint != null) {
                controller.SetBodyFocus(controller.currentCampingPoint.BodyFocus);
            } else {
                controller.SetBodyFocusToForward();
            }
        }
    }
    public class StandStillGunAttackBehaviour : GunAttackBehaviour {
        /// <summary>
        /// Stationary shooter. It frees any probe claim so other enemies can take the spot. It
        /// keeps running even while the player is unseen, with the weapon prepared and aimed at the
        /// player.
        /// </summary>
        public override void OnEnter(BriraroAiController controller) {
            controller.SetBodyFocusToPlayer();
            if (controller.currentCampingPoint != null) {
                controller.currentCampingPoint.Checked = true;
            }
            controller.LocationPicker.Reset();
            controller.RefreshNavigationTarget = true;
            controller.StartLookingAt(Player);
            if (controller.CurrentProbe != null) {
                controller.CurrentProbe.IsTaken = false;
                controller.CurrentProbe = null;
            }
        }

        public override Status OnRun(BriraroAiController controller) {
            controller.SetAimTargetAtPlayer();
            controller.WeaponPrepare();
            controller.Aim();
            if (controller.CanSeePlayer360()) {
                if (controller.AimTargetComponent.IsTargetInSight()) {
                    GunAttack(controller);
                }
            }
            return Status.Running;
        }
        public override void OnExit(BriraroAiController controller, Status status) {
            // Unlike the walking camping behaviours, this one unmarks the point on every exit,
            // success or failure.
            if (controller.currentCampingPoint != null) {
                controller.currentCampingPoint.Checked = false;
            }
        }
    }

    public class StandStillGunAttackBehaviour2 : GunAttackBehaviour {
        /// <summary>
        /// Like StandStillGunAttackBehaviour, but it first re-targets the agent to the point 0.5 m
        /// further along its current path, so the enemy halts almost where it is.
        /// </summary>
        public override void OnEnter(BriraroAiController controller) {
            controller.SetBodyFocusToPlayer();
            if (controller.currentCampingPoint != null) {
                controller.currentCampingPoint.Checked = true;
            }
            controller.LocationPicker.Reset();
            controller.RefreshNavigationTarget = true;
            controller.StartLookingAt(Player);
            NavMeshHit navMeshHit;
            controller._agent.SamplePathPosition(NavMesh.AllAreas, 0.5f, out navMeshHit);
            controller._agent.SetDestination(navMeshHit.position);
            if (controller.CurrentProbe != null) {
                controller.CurrentProbe.IsTaken = false;
                controller.CurrentProbe = null;
            }
        }

        public override Status OnRun(BriraroAiController controller) {
            controller.SetAimTargetAtPlayer();
            // Fails when the player is neither visible nor within the after-glow time, which
            // returns control to the tree.
            if (controller.CanSeePlayer360()) {
                if (controller.AimTargetComponent.IsTargetInSight()) {
                    controller.WeaponPrepare();
                    controller.Aim();
                    GunAttack(controller);
                } else {
                    controller.WeaponLower();
                }
                return Status.Running;
            }
            return Status.Failure;
        }
        public override void OnExit(BriraroAiController controller, Status status) {
            if (controller.currentCampingPoint != null) {
                controller.currentCampingPoint.Checked = false;
            }
        }
    }

    public class AimAtPlayerBehaviour : Behaviour {
        public override void OnEnter(BriraroAiController controller) {
            controller.SetMovement(Movement.Standing);
            controller.SetBodyFocusToPlayer();
            controller.StartLookingAt(Player);
        }
        public override Status OnRun(BriraroAiController controller) {
            // Keeps the weapon prepared and fully alerted each frame and never finishes. Firing is
            // left to other behaviours.
            controller.WeaponPrepare();
            controller.weapon.SetFullyAlerted();
            controller.SetAimTargetAtPlayer();
            controller.Aim();
            return Status.Running;
        }
    }

    public class AimBelowPlayerBehaviour : Behaviour {
        public override void OnEnter(BriraroAiController controller) {
            controller.SetMovement(Movement.Standing);
            controller.SetBodyFocusToPlayer();
            controller.StartLookingAt(Player);
        }
        public override Status OnRun(BriraroAiController controller) {
            controller.WeaponPrepare();
            controller.weapon.SetFullyAlerted();
            // Same as AimAtPlayerBehaviour but with the aim point 0.1 m below the player.
            controller.SetAimTargetSlightlyBelowPlayer();
            controller.Aim();
            return Status.Running;
        }
    }

    public class AimBehaviour : Behaviour {
        public override void OnEnter(BriraroAiController controller) {
            controller.SetMovement(Movement.Standing);
            controller.SetBodyFocusToForward();
            controller.StartLookingAt(controller.aimTransform);
        }
        public override Status OnRun(BriraroAiController controller) {
            controller.WeaponPrepare();
            controller.weapon.SetFullyAlerted();
            // Aims at aimTransform, stored by AimAction, while the body keeps facing the direction
            // of travel.
            controller.SetAimTargetAt(controller.aimTransform.position);
            controller.Aim();
            return Status.Running;
        }
    }

    public class AimAndWaitBehaviour : AimBehaviour {
        public override Status OnRun(BriraroAiController controller) {
            base.OnRun(controller);
            // Succeeds once the weapon is ready, its muzzle is not blocked, and the aim component
            // reports ready.
            if (controller.weapon.IsAttackReady() && controller.isWeaponInRightPosition() && controller.AimTargetComponent.IsReady()) {
                return Status.Success;
            } else {
                return Status.Running;
            }

        }
    }

    public class SingleShotBehaviour : Behaviour {
        public override void OnEnter(BriraroAiController controller) {
            controller.SetMovement(Movement.Standing);
            controller.SetBodyFocusToForward();
            controller.StartLookingAt(controller.aimTransform);
        }
        public override Status OnRun(BriraroAiController controller) {
            // Fires exactly once at aimTransform on the first run and returns Success, forcing
            // readiness so no aim delay applies.
            controller.WeaponPrepare();
            controller.weapon.SetFullyAlerted();
            controller.SetAimTargetAt(controller.aimTransform.position);
            controller.animationAimTarget.position = controller.aimTransform.position;
            controller.Aim();
            controller.weapon.SetAttackReady();
            controller.weapon.Attack(controller.aimTransform.position);
            return Status.Success;
        }
    }

    public class HackerBehaviour : Behaviour {
        public override void OnEnter(BriraroAiController controller) {
            controller.SetMovement(Movement.Standing);
            controller.SetBodyFocusToForward();
            // Enables animator layer 7 at full weight and puts the look-at target into immediate
            // mode.
            controller._animator.animator.SetLayerWeight(7, 1f);
            controller._animator.LookAtIK.PejAiLookAtTarget.ImmidiateMode = true;
        }
        public override Status OnRun(BriraroAiController controller) {
            Transform CT = CameraManager.Instance.StandardCameraTransform;
            controller._animator.animator.SetFloat("LookAtY", -0.5f);
            controller._animator.animator.SetFloat("LookAtY", -0.5f);

            const float maxAngleH = 80;
            const float maxAngleV = 45;
            // Adds last frame's camera look deltas to HackerEuler with clamps of 80 degrees of yaw
            // and 45 of pitch. Example: yaw 75 plus a delta of 10 stays at 80.
            controller.HackerEuler.y = Mathf.Clamp(controller.HackerEuler.y + CameraLook.lastFrameXmovement, -maxAngleH, maxAngleH);
            controller.HackerEuler.x = Mathf.Clamp(controller.HackerEuler.x - CameraLook.lastFrameYmovement, -maxAngleV, maxAngleV);
            controller.HackerLookAt.localRotation = Quaternion.Euler(controller.HackerEuler);
            return Status.Running;
        }
        public static float NormalizeAngle(float angle, bool debug = false) {
            // Maps an angle in degrees to a triangle wave in [-1, 1]: 0 at 0 and ±180, 1 at 90, -1
            // at -90. Example: 135 gives 1.5, then 1 - 0.5 = 0.5; -135 gives -1.5, then 0.5 - 1 =
            // -0.5; 270 wraps to -90 and gives -1.
            angle %= 360;
            angle = angle > 180 ? angle - 360 : angle;
            angle /= 90;
            if (angle < -1) {
                angle = angle * -1 - 1;
                angle--;
            } else if (angle > 1) {
                angle--;
                angle = 1 - angle;
            }
            
            return angle;
        }
    }

    public class GoToPointBehaviour : Behaviour {
        /// <summary>
        /// Runs to the navmesh point nearest customNavTargetTransform, searching area 0 with no
        /// distance limit, and succeeds within 0.5 m horizontally.
        /// </summary>
        public override void OnEnter(BriraroAiController controller) {
            controller.SetMovement(Movement.Running);
            controller.SetBodyFocusToForward();
            if (controller.IsAware) {
                controller.WeaponLower();
            } else {
                controller.WeaponPrepare();
            }
            if (controller.CurrentProbe != null) {
                controller.CurrentProbe.IsTaken = false;
                controller.CurrentProbe = null;
            }
            NavMeshHit hit;
            NavMesh.SamplePosition(controller.customNavTargetTransform.position, out hit, float.MaxValue, 1);
            controller.SetNavigationTarget(hit.position);
            controller.StopLooking();
        }

        public override Status OnRun(BriraroAiController controller) {
            if (controller.ReachedTransform(controller.NavigationTarget, 0.5f)) {
                return Status.Success;
            }
            return Status.Running;
        }
    }

    public class TurnRightBehaviour : Behaviour {
        /// <summary>
        /// Stands, sets the animator's TurnRight flag and succeeds on the same call. The turn
        /// itself is left to the animator.
        /// </summary>
        public override void OnEnter(BriraroAiController controller) {
            controller.SetMovement(Movement.Standing);
            controller.SetBodyFocusToForward();
            if (controller.IsAware) {
                controller.WeaponPrepare();
            } else {
                controller.WeaponLower();
            }
            controller.StopLooking();
        }
        public override Status OnRun(BriraroAiController controller) {
            controller._animator.animator.SetBool("TurnRight", true);
            return Status.Success;
        }
    }

    public class TurnLeftBehaviour : Behaviour {
        public override void OnEnter(BriraroAiController controller) {
            controller.SetMovement(Movement.Standing);
            controller.SetBodyFocusToForward();
            if (controller.IsAware) {
                controller.WeaponPrepare();
            } else {
                controller.WeaponLower();
            }
            controller.StopLooking();
        }
        public override Status OnRun(BriraroAiController controller) {
            controller._animator.animator.SetBool("TurnLeft", true);
            return Status.Success;
        }
    }
    #endregion

    #region Nodes

    /// <summary>
    /// Class of the behaviour that InvokeImplementedAction is running for this enemy. It is null
    /// between behaviours.
    /// </summary>
    public Type CurrentBehavior { get; private set; }

    /// <summary>
    /// Tree node that keeps a reference to the owning controller. Every archetype and subtree below
    /// derives from it.
    /// </summary>
    public class BriraroAiControllerNode : SHNodeCanvas.Node {
        public BriraroAiController Controller {
            get;
            protected set;
        }
        public BriraroAiControllerNode(BriraroAiController controller, SHNodeCanvas.Leaf child) : base(child) {
            this.Controller = controller;
        }
    }
    #region Core
    private class CoreBT : BriraroAiControllerNode {
        /// <summary>
        /// Root layout: a selector whose first child covers the stun and civilian subtrees, whose
        /// second is the placeholder tagged "Archetype" that SetAIArchetype replaces, and whose
        /// last resets the tree when nothing before it succeeds.
        /// </summary>
        public CoreBT(BriraroAiController controller) : base(controller,
            new SHNodeCanvas.Selector(
                new SHNodeCanvas.Selector(
                    new StunBT(controller), 
                    new CivilianBT(controller)),
                new SHNodeCanvas.Leaf(false, "Archetype"), 
                new SHNodeCanvas.InvokeMethod(controller.ReevaluateBehaviourTree)
            )) {

        }
    }
    #endregion

    #region Archetypes
    public class EnemyIdleBT : BriraroAiControllerNode {
        /// <summary>
        /// Single branch that only ever stands still.
        /// </summary>
        public EnemyIdleBT(BriraroAiController controller) : base(controller,
            new SHNodeCanvas.Selector(
                new SHNodeCanvas.ImplementedAction(controller.StandStillAction)
            )) {

        }
    }

    public class EnemyOffensiveBT : BriraroAiControllerNode {
        /// <summary>
        /// Each weapon-type check (IsMelee, HasMeleeWeapon, HasGunWeapon) guards a selector that
        /// tries patrol under IsAwareCheck first and then that weapon's attack subtree.
        /// </summary>
        public EnemyOffensiveBT(BriraroAiController controller) : base(controller,
            new SHNodeCanvas.Selector(
                new SHNodeCanvas.Conditional(controller.IsMelee, true,
                    new SHNodeCanvas.Selector(
                        new SHNodeCanvas.Conditional(controller.IsAwareCheck, false,
                            new PatrolBT(controller)),
                        new TryPickupWeaponOrMeleeAttackBT(controller)
                    )),
                new SHNodeCanvas.Conditional(controller.HasMeleeWeapon, true,
                    new SHNodeCanvas.Selector(
                        new SHNodeCanvas.Conditional(controller.IsAwareCheck, false,
                            new PatrolBT(controller)),
                        new MeleeWeaponChaseAndAttackBT(controller)
                    )),
                new SHNodeCanvas.Conditional(controller.HasGunWeapon, true,
                    new SHNodeCanvas.Selector(
                        new SHNodeCanvas.Conditional(controller.IsAwareCheck, false,
                            new PatrolBT(controller)),
                        new GunWeaponSeekAndAttackBT(controller)
                    ))
            )) {

        }
    }

    public class EnemyBrawlerBT : BriraroAiControllerNode {
        /// <summary>
        /// Same layout as EnemyOffensiveBT, except that bare-handed enemies use
        /// BrawlerMeleeAttackBT.
        /// </summary>
        public EnemyBrawlerBT(BriraroAiController controller) : base(controller,
            new SHNodeCanvas.Selector(
                new SHNodeCanvas.Conditional(controller.IsMelee, true,
                    new SHNodeCanvas.Selector(
                        new SHNodeCanvas.Conditional(controller.IsAwareCheck, false,
                            new PatrolBT(controller)),
                        new BrawlerMeleeAttackBT(controller)
                    )),
                new SHNodeCanvas.Conditional(controller.HasMeleeWeapon, true,
                    new SHNodeCanvas.Selector(
                        new SHNodeCanvas.Conditional(controller.IsAwareCheck, false,
                            new PatrolBT(controller)),
                        new MeleeWeaponChaseAndAttackBT(controller)
                    )),
                new SHNodeCanvas.Conditional(controller.HasGunWeapon, true,
                    new SHNodeCanvas.Selector(
                        new SHNodeCanvas.Conditional(controller.IsAwareCheck, false,
                            new PatrolBT(controller)),
                        new GunWeaponSeekAndAttackBT(controller)
                    ))
            )) {

        }
    }

    public class EnemyDefensiveBT : BriraroAiControllerNode {
        /// <summary>
        /// Same layout with the defensive subtrees: pickup-or-melee that keeps away while watched,
        /// keep-away for melee weapons, and distance-keeping gunfire.
        /// </summary>
        public EnemyDefensiveBT(BriraroAiController controller) : base(controller,
            new SHNodeCanvas.Selector(
                new SHNodeCanvas.Conditional(controller.IsMelee, true,
                    new SHNodeCanvas.Selector(
                        new SHNodeCanvas.Conditional(controller.IsAwareCheck, false,
                            new PatrolBT(controller)),
                        new PikcupWeaponOrDefensiveMeleeAttackBT(controller)
                    )),
                new SHNodeCanvas.Conditional(controller.HasMeleeWeapon, true,
                    new SHNodeCanvas.Selector(
                        new SHNodeCanvas.Conditional(controller.IsAwareCheck, false,
                            new PatrolBT(controller)),
                        new MeleeWeaponDefensiveBT(controller)
                    )),
                new SHNodeCanvas.Conditional(controller.HasGunWeapon, true,
                    new SHNodeCanvas.Selector(
                        new SHNodeCanvas.Conditional(controller.IsAwareCheck, false,
                            new PatrolBT(controller)),
                        new DefensiveGunWeaponSeekAndAttackBT(controller)
                    ))
            )) {

        }
    }

    public class EnemyCamperBT : BriraroAiControllerNode {
        /// <summary>
        /// Same as EnemyDefensiveBT except that gun holders use the camping gun subtree.
        /// </summary>
        public EnemyCamperBT(BriraroAiController controller) : base(controller,
            new SHNodeCanvas.Selector(
                new SHNodeCanvas.Conditional(controller.IsMelee, true,
                    new SHNodeCanvas.Selector(
                        new SHNodeCanvas.Conditional(controller.IsAwareCheck, false,
                            new PatrolBT(controller)),
                        new PikcupWeaponOrDefensiveMeleeAttackBT(controller)
                    )),
                new SHNodeCanvas.Conditional(controller.HasMeleeWeapon, true,
                    new SHNodeCanvas.Selector(
                        new SHNodeCanvas.Conditional(controller.IsAwareCheck, false,
                            new PatrolBT(controller)),
                        new MeleeWeaponDefensiveBT(controller)
                    )),
                new SHNodeCanvas.Conditional(controller.HasGunWeapon, true,
                    new SHNodeCanvas.Selector(
                        new SHNodeCanvas.Conditional(controller.IsAwareCheck, false,
                            new PatrolBT(controller)),
                        new CamperGunWeaponBT(controller)
                    ))
            )) {

        }
    }

    public class EnemyCamperBrawlerBT : BriraroAiControllerNode {
        /// <summary>
        /// Melee branches use ChasePlayerCheck instead of awareness to decide between camping and
        /// chasing. The gun branch has no patrol step of its own because CamperGunWeaponBT checks
        /// awareness itself.
        /// </summary>
        public EnemyCamperBrawlerBT(BriraroAiController controller) : base(controller,
            new SHNodeCanvas.Selector(
                new SHNodeCanvas.Conditional(controller.IsMelee, true,
                    new SHNodeCanvas.Selector(
                        new SHNodeCanvas.Conditional(controller.ChasePlayerCheck, false,
                            new WalkToCampingPointAndStandStillBT(controller)),
                        new SHNodeCanvas.Conditional(controller.WantsPickupClosestMeleeWeaponCheck, true,
                            new SHNodeCanvas.ImplementedAction(controller.WeaponPickupAction)),
                        new SHNodeCanvas.Sequencer(
                            new SHNodeCanvas.ImplementedAction(controller.MeleeChaseAction),
                            new SHNodeCanvas.ImplementedAction(controller.MeleeAttackAction)
                        )
                    )),
                new SHNodeCanvas.Conditional(controller.HasMeleeWeapon, true,
                    new SHNodeCanvas.Selector(
                        new SHNodeCanvas.Conditional(controller.ChasePlayerCheck, false,
                            new WalkToCampingPointAndStandStillBT(controller)),
                        new MeleeWeaponChaseAndAttackBT(controller)
                    )),
                new SHNodeCanvas.Conditional(controller.HasGunWeapon, true,
                        new CamperGunWeaponBT(controller)
                    )
            )) {

        }
    }

    public class EnemyCamperOffensiveBT : BriraroAiControllerNode {
        /// <summary>
        /// Offensive melee branches with the camping gun subtree.
        /// </summary>
        public EnemyCamperOffensiveBT(BriraroAiController controller) : base(controller,
            new SHNodeCanvas.Selector(
                new SHNodeCanvas.Conditional(controller.IsMelee, true,
                    new SHNodeCanvas.Selector(
                        new SHNodeCanvas.Conditional(controller.IsAwareCheck, false,
                            new PatrolBT(controller)),
                        new TryPickupWeaponOrMeleeAttackBT(controller)
                    )),
                new SHNodeCanvas.Conditional(controller.HasMeleeWeapon, true,
                    new SHNodeCanvas.Selector(
                        new SHNodeCanvas.Conditional(controller.IsAwareCheck, false,
                            new PatrolBT(controller)),
                        new MeleeWeaponChaseAndAttackBT(controller)
                    )),
                new SHNodeCanvas.Conditional(controller.HasGunWeapon, true,
                        new CamperGunWeaponBT(controller)
                    )
            )) {

        }
    }
    #endregion

    #region AI_Behaviours
    private class CivilianPatrolBT : BriraroAiControllerNode {
        /// <summary>
        /// Civilians wander until PlayerIsArmedAwerenessCheck makes them aware.
        /// </summary>
        public CivilianPatrolBT(BriraroAiController controller) : base(controller,
            new SHNodeCanvas.Conditional(controller.PlayerIsArmedAwerenessCheck, false,
                        new SHNodeCanvas.ImplementedAction(controller.WanderAction)
            )) {

        }
    }
    private class PanicAndHideBT : BriraroAiControllerNode {
        /// <summary>
        /// Runs to the worst location, then hides. HideBehaviour never finishes, so the sequence
        /// stays on it.
        /// </summary>
        public PanicAndHideBT(BriraroAiController controller) : base(controller,
            new SHNodeCanvas.Sequencer(
                new SHNodeCanvas.ImplementedAction(controller.PanicRunAction),
                new SHNodeCanvas.ImplementedAction(controller.HideAction)
            )) {

        }
    }
    private class CivilianBT : BriraroAiControllerNode {
        /// <summary>
        /// Applies only to enemies holding a CivilianPejAiWeapon. Unaware civilians wander, and
        /// aware ones panic and hide.
        /// </summary>
        public CivilianBT(BriraroAiController controller) : base(controller,
            new SHNodeCanvas.Conditional(controller.IsCivilian, true,
                new SHNodeCanvas.Selector(
                    new SHNodeCanvas.Conditional(controller.IsAwareCheck, false,
                        new CivilianPatrolBT(controller)
                    ),
                    new PanicAndHideBT(controller)
                )
            )) {

        }
    }
    private class StunBT : BriraroAiControllerNode {
        /// <summary>
        /// Runs StunnedBehaviour while StunTimer is positive.
        /// </summary>
        public StunBT(BriraroAiController controller) : base(controller,
            new SHNodeCanvas.Conditional(controller.IsStunned, true,
                new SHNodeCanvas.ImplementedAction(controller.StunnedAction)
            )) {

        }
    }

    private class PatrolBT : BriraroAiControllerNode {
        /// <summary>
        /// Wanders while AwarenessCheck is evaluated. That check can make the enemy aware through
        /// its periodic sight rolls.
        /// </summary>
        public PatrolBT(BriraroAiController controller) : base(controller, 
            new SHNodeCanvas.Conditional(controller.AwarenessCheck, false,
                new SHNodeCanvas.ImplementedAction(controller.WanderAction)
            )) {

        }
    }

    private class TryPickupWeaponOrMeleeAttackBT : BriraroAiControllerNode {
        /// <summary>
        /// Picks up a reserved weapon when WantsPickupCheck finds one closer than the player.
        /// Otherwise it chases and punches in sequence.
        /// </summary>
        public TryPickupWeaponOrMeleeAttackBT(BriraroAiController controller) : base(controller, 
            new SHNodeCanvas.Selector(
                new SHNodeCanvas.Conditional(controller.WantsPickupCheck, true,
                    new SHNodeCanvas.ImplementedAction(controller.WeaponPickupAction)
                ),
                new SHNodeCanvas.Sequencer(
                    new SHNodeCanvas.ImplementedAction(controller.MeleeChaseAction),
                    new SHNodeCanvas.ImplementedAction(controller.MeleeAttackAction)
                )
            )) {

        }
    }

    private class MeleeWeaponChaseAndAttackBT : BriraroAiControllerNode {
        /// <summary>
        /// Chase until in katana range and in front, then attack.
        /// </summary>
        public MeleeWeaponChaseAndAttackBT(BriraroAiController controller) : base(controller, 
            new SHNodeCanvas.Sequencer(
                new SHNodeCanvas.ImplementedAction(controller.MeleeWeaponChaseAction),
                new SHNodeCanvas.ImplementedAction(controller.MeleeWeaponAttackAction)
            )) {

        }
    }

    private class GunWeaponSeekAndAttackBT : BriraroAiControllerNode {
        /// <summary>
        /// Seeks until the player is visible. Up close it switches to MeleeGunAttack; otherwise it
        /// shoots either while repositioning or standing still, depending on
        /// StandStillWhileShooting.
        /// </summary>
        public GunWeaponSeekAndAttackBT(BriraroAiController controller) : base(controller, 
            new SHNodeCanvas.Sequencer(
                new SHNodeCanvas.ImplementedAction(controller.SeekAction),
                new SHNodeCanvas.Selector(
                    new SHNodeCanvas.Conditional(controller.IsPlayerInMeleeGunattackDistance, false,
                        new SHNodeCanvas.Selector(
                            new SHNodeCanvas.Conditional(controller.StandStillWhileShooting, false,
                                new SHNodeCanvas.ImplementedAction(controller.GunAttackAction)
                            ),
                            new SHNodeCanvas.ImplementedAction(controller.StandStillGunAttackAction2)
                        )
                    ),
                    new SHNodeCanvas.ImplementedAction(controller.MeleeGunAttackAction)
                )
            )) {

        }
    }
    private class BrawlerMeleeAttackBT : BriraroAiControllerNode {
        /// <summary>
        /// Chases and punches unless a melee pickup lies within 1.5 m of path while the player is
        /// more than 1.5 m away, in which case it picks that up.
        /// </summary>
        public BrawlerMeleeAttackBT(BriraroAiController controller) : base(controller, 
            new SHNodeCanvas.Sequencer(
                new SHNodeCanvas.Conditional(controller.WantsPickupCheckBrawler, false,
                    new SHNodeCanvas.Sequencer(
                        new SHNodeCanvas.ImplementedAction(controller.MeleeChaseAction),
                        new SHNodeCanvas.ImplementedAction(controller.MeleeAttackAction)
                    )),
                new SHNodeCanvas.ImplementedAction(controller.WeaponPickupAction)
            )) {

        }
    }
    private class PikcupWeaponOrDefensiveMeleeAttackBT : BriraroAiControllerNode {
        /// <summary>
        /// Picks up any reachable gun or melee pickup first. Otherwise it chases and punches only
        /// while outside the player's 60-degree view, and keeps its distance while inside it.
        /// </summary>
        public PikcupWeaponOrDefensiveMeleeAttackBT(BriraroAiController controller) : base(controller, 
            new SHNodeCanvas.Selector(
                new SHNodeCanvas.Sequencer(
                    new SHNodeCanvas.Selector(
                        new SHNodeCanvas.Condition(controller.WantsPickupGunCheck, true),
                        new SHNodeCanvas.Condition(controller.WantsPickupMeleeWeaponCheck, true)
                    ),
                    new SHNodeCanvas.ImplementedAction(controller.WeaponPickupAction)
                ),
                new SHNodeCanvas.Selector(
                    new SHNodeCanvas.Conditional(controller.PlayerCanSeeMe, false,
                        new SHNodeCanvas.Sequencer(
                            new SHNodeCanvas.ImplementedAction(controller.MeleeChaseAction),
                            new SHNodeCanvas.ImplementedAction(controller.MeleeAttackAction)
                        )
                    ),
                    new SHNodeCanvas.Conditional(controller.PlayerCanSeeMe, true,
                        new SHNodeCanvas.ImplementedAction(controller.KeepDistanceToPlayerAction)
                    )
                )
            )) {

        }
    }

    private class MeleeWeaponDefensiveBT : BriraroAiControllerNode {
        /// <summary>
        /// Keeps its distance while inside the player's view, and chases and attacks with the melee
        /// weapon while outside it.
        /// </summary>
        public MeleeWeaponDefensiveBT(BriraroAiController controller) : base(controller, 
            new SHNodeCanvas.Selector(
                new SHNodeCanvas.Conditional(controller.PlayerCanSeeMe, true,
                    new SHNodeCanvas.ImplementedAction(controller.KeepDistanceToPlayerAction)),
                new SHNodeCanvas.Sequencer(
                    new SHNodeCanvas.Conditional(controller.PlayerCanSeeMe, false,
                        new SHNodeCanvas.ImplementedAction(controller.MeleeWeaponChaseAction)),
                    new SHNodeCanvas.ImplementedAction(controller.MeleeWeaponAttackAction)
                )
            )) {

        }
    }

    private class DefensiveGunWeaponSeekAndAttackBT : BriraroAiControllerNode {
        /// <summary>
        /// Same as GunWeaponSeekAndAttackBT but with DefensiveGunAttack, which keeps at least
        /// MinimumDistanceToPlayer.
        /// </summary>
        public DefensiveGunWeaponSeekAndAttackBT(BriraroAiController controller) : base(controller, 
            new SHNodeCanvas.Sequencer(
                new SHNodeCanvas.ImplementedAction(controller.SeekAction),
                new SHNodeCanvas.Selector(
                    new SHNodeCanvas.Conditional(controller.IsPlayerInMeleeGunattackDistance, false,
                        new SHNodeCanvas.Selector(
                            new SHNodeCanvas.Conditional(controller.StandStillWhileShooting, false,
                                new SHNodeCanvas.ImplementedAction(controller.DefensiveGunAttackAction)
                            ),
                            new SHNodeCanvas.ImplementedAction(controller.StandStillGunAttackAction2)
                        )
                    ),
                    new SHNodeCanvas.ImplementedAction(controller.MeleeGunAttackAction)
                )
            )) {

        }
    }

    private class CamperGunWeaponBT : BriraroAiControllerNode {
        /// <summary>
        /// Unaware enemies walk to a camping point and stand there. Aware ones run to a camping
        /// point while shooting, then fire from it, or melee with the gun when the player is close.
        /// </summary>
        public CamperGunWeaponBT(BriraroAiController controller) : base(controller, 
            new SHNodeCanvas.Selector(
                new SHNodeCanvas.Conditional(controller.AwarenessCheck, false,
                    new WalkToCampingPointAndStandStillBT(controller)),
                new SHNodeCanvas.Sequencer(
                    new SHNodeCanvas.ImplementedAction(controller.GoToCampingPointAction),
                    new SHNodeCanvas.Selector(
                        new SHNodeCanvas.Conditional(controller.IsPlayerInMeleeGunattackDistance, false,
                            new SHNodeCanvas.ImplementedAction(controller.StandStillGunAttackAction)
                        ),
                        new SHNodeCanvas.ImplementedAction(controller.MeleeGunAttackAction)
                    )
                )
            )) {

        }
    }
    private class WalkToCampingPointAndStandStillBT : BriraroAiControllerNode {
        /// <summary>
        /// Walk to the closest camping point, then stand still facing its focus.
        /// </summary>
        public WalkToCampingPointAndStandStillBT(BriraroAiController controller) : base(controller,
            new SHNodeCanvas.Sequencer(
                new SHNodeCanvas.ImplementedAction(controller.WalkToCampingPointAction),
                new SHNodeCanvas.ImplementedAction(controller.StandStillAction)
            )) {

        }
    }
    #endregion
    #endregion

    #region Tags

    #region Archetype
    public void SetAIArchetype(AIArchetypeSelector aiArchetype) {
        // Values not listed in the switch fall back to the offensive tree built on this line.
        BriraroAiControllerNode archetypeNode = new EnemyOffensiveBT(this);
        switch (aiArchetype) {
            case AIArchetypeSelector.Offensive:
                archetypeNode = new EnemyOffensiveBT(this);
                break;
            case AIArchetypeSelector.OffensiveBrawler:
                archetypeNode = new EnemyBrawlerBT(this);
                break;
            case AIArchetypeSelector.Defensive:
                archetypeNode = new EnemyDefensiveBT(this);
                break;
            case AIArchetypeSelector.Kamper:
                archetypeNode = new EnemyCamperBT(this);
                break;
            case AIArchetypeSelector.KamperBrawler:
                archetypeNode = new EnemyCamperBrawlerBT(this);
                break;
            case AIArchetypeSelector.KamperOffensive:
                archetypeNode = new EnemyCamperOffensiveBT(this);
                break;
            case AIArchetypeSelector.Idle:
                archetypeNode = new EnemyIdleBT(this);
                break;
        }

        // Replaces the node tagged "Archetype". If the tag lookup finds nothing, it replaces the
        // second child of the root's container instead. The reset then restarts evaluation with
        // the new branch.
        SHNodeCanvas.Leaf tmp = BehaviourTree.GetNodeWithTag("Archetype");
        if (tmp != null) {
            tmp.Replace(archetypeNode);
        } else {
            (BehaviourTree.Child as SHNodeCanvas.Container).Childs[1].Replace(archetypeNode);
        }
        BehaviourTree.Reset();
    }
    #endregion

    #region BT_PREFAB
    public void InjectSubTree(string tag, GameObject BTprefab) {
        // Reparents the given object under this enemy and resets its local transform.
        BTprefab.transform.SetParent(this.gameObject.transform);
        BTprefab.transform.ResetLocalTransform();
    }
    #endregion

    #region CuttingBTSubTree
    public void ResetScriptSubTree() {
        // Removes the tagged NodeCanvasBehaviourTree subtree if one exists and restarts the tree.
        // Stun calls this so a scripted subtree stops controlling the enemy.
        SHNodeCanvas.NodeCanvasBehaviourTree tmp =
            BehaviourTree.GetNodeWithTag("NodeCanvasBehaviourTree") as SHNodeCanvas.NodeCanvasBehaviourTree;
        if (tmp != null) {
            tmp.Remove();
        }
        BehaviourTree.Reset();
    }
    #endregion

    #region untagged
    public Status WaitUntilSeePlayerBehaviour() {
        // Tree callback that runs until the cone-limited sight check passes, then marks the enemy
        // aware.
        if (!CanSeePlayer()) {
            return Status.Running;
        }
        IsAware = true;
        return Status.Success;
    }

    public Status WaitUntilPlayerPicksWeapon() {
        // Becomes aware once the player object has no TakedownWeapon among its children.
        if (Player.GetComponentInChildren<TakedownWeapon>() == null) {
            IsAware = true;
        }
        if (!IsAware) {
            return Status.Running;
        } else {
            return Status.Success;
        }
    }

    public Status WaitUntilAwareBehaviour() {
        // Seeing the player makes the enemy aware. Awareness set elsewhere also ends the wait.
        if (CanSeePlayer()) {
            IsAware = true;
        }
        if (!IsAware) {
            return Status.Running;
        }
        return Status.Success;
    }
    #endregion
    #endregion
    #endregion

    #region DebuggingText

    public void ClearDebugText() {
        if (useDebugText) {
            DebugTextMesh.text = "";
        }
    }

    public void AddDebugTextLine(string msg) {
        if (useDebugText) {
            // Appends msg in upper case, with a newline separator only after the first line.
            if (DebugTextMesh.text.Length > 0) {
                DebugTextMesh.text += "\n";
            }
            DebugTextMesh.text += msg.ToUpper();
        }
    }

    public void ShowDebugText(string msg) {
        if (useDebugText) {
            DebugTextMesh.text = msg.ToUpper();
            DebugTextMesh.color = Color.red;
        }
    }

    public void ShowDebugText(string msg, Color col) {
        if (useDebugText) {
            DebugTextMesh.text = msg.ToUpper();
            DebugTextMesh.color = col;
        }
    }

    private void UpdateDebugTextRotation() {
        if (useDebugText) {
            // Looks at the point mirrored away from the player, so the mesh's forward points away
            // from them. Example: text at (0,2,0) with the player at (0,2,-5) looks at (0,2,5).
            DebugTextMesh.transform.LookAt(2 * DebugTextMesh.transform.position - GameObject.FindWithTag("Player").transform.position);
        }
    }

    private void UpdateDebugTextContent() {
        // Clears the text every debug frame, so lines added during the tree evaluation stay
        // visible only until the next Update.
        ClearDebugText();
    }
    #endregion

    #region Weapon

    #region Shooting

    public bool StandStillWhileShooting() {
        return standStillWhileShooting;
    }

    #endregion

    #region Movement

    public void SetMovement(Movement movement) {
        this.MovementType = movement;
        // The new target speed is ramped toward by UpdateSpeed over the following frames.
        SetSpeed(GetMovementMaxSpeed(), 0.2f);
    }

    public float GetMovementMaxSpeed() {
        float tempValue = 0f;
        switch (MovementType) {
            case Movement.Walking:
                tempValue = WalkingSpeed;
                break;
            case Movement.Running:
                tempValue = RunningSpeed;
                break;
        }
        return tempValue;
    }

    protected void SetSpeed(float speed, float duration = 0.2f) {
        DesiredSpeed = speed;
        // The sign is +1 to accelerate, -1 to decelerate, 0 when already there. Example: Speed 2
        // with DesiredSpeed 5 gives +1.
        AccelerationSign = ((DesiredSpeed != Speed) ? ((Speed < DesiredSpeed) ? 1f : -1f) : 0f);
    }

    public Vector3 GetGroundPosition(Vector3 position) {
        RaycastHit hit;
        // Casts 15 m down from 0.2 m above the point. On a miss it returns a point 1999 m below,
        // so IsGrounded fails and UpdateBrickGrounding treats the enemy as having left the ground.
        if (Physics.Raycast(position + (Vector3.up * 0.2f), -Vector3.up, out hit, 15f, groundLayers)) {
            return hit.point;
        }
        return position - (Vector3.up * 1999);
    }

    public bool IsGrounded(Vector3 position, float margin = 0.1f) {
        // True when the ground under the position is within margin of it.
        return Vector3.Distance(GetGroundPosition(position), position) < margin;
    }

    public void Stop() {
        // Halts by sending the agent to where it stands and frees any probe claim.
        if (CurrentProbe != null) {
            CurrentProbe.IsTaken = false;
            CurrentProbe = null;
        }
        NavigationTarget.position = this.transform.position;
        _agent.SetDestination(NavigationTarget.position);
    }

    public void UpdateCrossVec() {
        // Flips the circling side after a random 2 to 5 seconds. GoAroundPlayer resets the elapsed
        // time when it flips on its own.
        crossVecElapsedTime += Time.deltaTime;
        if (crossVecElapsedTime > crossVecSwitchTime) {
            crossVecSwitchTime = UnityEngine.Random.Range(crossVecTimeMin, crossVecTimeMax);
            crossVecElapsedTime = 0;
            crossVec.y = -crossVec.y;
        }
    }

    private float GetSpeedModified(float speed) {
        float result = speed;
        if (GameplayModifiers.CURRENT.FasterEnemies) {
            result *= 1.2f;
        }
        if (GameplayModifiers.CURRENT.SlowerEnemies) {
            result *= 0.75f;
        }
        return result;
    }

    public Vector3 GetVelocity() {
        return V;
    }

    private void UpdateSpeed() {
        // Ramps linearly and clamps on reaching the target. Example: Acceleration 1, Speed 0 and
        // DesiredSpeed 5 reaches 5 after 5 seconds of frames. The result becomes the agent's top
        // speed.
        if (!IsBrick) {
            if (AccelerationSign > 0) {
                Speed += Acceleration * Time.deltaTime;
                if (Speed >= DesiredSpeed) {
                    Speed = DesiredSpeed;
                    AccelerationSign = 0.0f;
                }
            } else if (AccelerationSign < 0) {
                Speed -= Acceleration * Time.deltaTime;
                if (Speed <= DesiredSpeed) {
                    Speed = DesiredSpeed;
                    AccelerationSign = 0.0f;
                }
            }

            _agent.speed = Speed;
            if (_agent.velocity != Vector3.zero) {
                V = _agent.velocity;
            }
        } else {
            // In brick mode only the last non-zero rigidbody velocity is recorded. Speed is left
            // untouched.
            if (_rigidbody.velocity != Vector3.zero) {
                V = _rigidbody.velocity;
            }
        }
    }

    public Vector2 GetCurrentVelocity(bool brickModeClamp = false) {
        // Returns horizontal velocity as (x, z). In brick mode each axis is clamped to
        // ±WalkingSpeed, so a slide at (8, 0, -1) reads as (2, -1) with the default WalkingSpeed.
        Vector2 V = Vector2.zero;

        if (IsBrick) {
            V.x = Mathf.Clamp(_rigidbody.velocity.x, -this.WalkingSpeed, +this.WalkingSpeed);
            V.y = Mathf.Clamp(_rigidbody.velocity.z, -this.WalkingSpeed, +this.WalkingSpeed);
        } else {
            V.x = _agent.velocity.x;
            V.y = _agent.velocity.z;
        }

        return V;
    }

    #endregion

    #region Brick

    public void EnableBrickMode() {
        IsBrick = true;
        // The rigidbody takes the agent's desired velocity before the agent is disabled, so the
        // switch keeps momentum. NavigationTarget is parked at the current position.
        _rigidbody.isKinematic = false;
        _rigidbody.interpolation = RigidbodyInterpolation.Interpolate;
        _rigidbody.velocity = _agent.desiredVelocity;
        _agent.velocity = _rigidbody.velocity;
        _agent.enabled = false;
        _brick.SetActive(true);
        NavigationTarget.position = this.transform.position;
    }

    public void DisableBrickMode() {
        IsBrick = false;
        // The agent resumes with a third of the rigidbody velocity, so 6 m/s becomes 2 m/s.
        if (_agent != null) {
            _agent.enabled = true;
            _agent.velocity = _rigidbody.velocity * (1f / 3f);
        }
        if (_brick != null) {
            _brick.SetActive(false);
            _rigidbody.isKinematic = true;
            _rigidbody.interpolation = RigidbodyInterpolation.None;
        }
        // _direction turns toward aimTarget by at most 1999 × deltaTime degrees, about 33 degrees
        // at 60 fps.
        RotateTransformTowards(_direction, aimTarget.position, 1999);
    }

    public void UpdateBrickGrounding() {
        Vector3 ground = GetGroundPosition(this.transform.position);
        Vector3 offset = ground - this.transform.position;

        // Within 0.3 m of the ground the enemy is snapped onto it. Any larger gap, including no
        // ground within 15 m, counts as a fall: the enemy leaves brick mode, plays a directional
        // death using the slide direction, and its body is killed.
        if (offset.magnitude < 0.3f) {
            this.transform.position = ground;
        } else {
            Vector3 direction;
            if (IsBrick) {
                direction = _rigidbody.velocity;
            } else {
                direction = Vector3.forward;
            }

            DisableBrickMode();

            if (_animator != null) {
                CommentaryManager.RegisterAction(CommentedAction.tripped);
                _animator.KillDirectional(direction);
            }
            enemyBody.Kill(null,null);
        }
    }

    #endregion

    #region Body

    public void SetBodyFocus(Transform t) {
        // A null focus makes the body face its direction of travel.
        _bodyFocus = t;
    }

    public void SetBodyFocusToPlayer() {
        SetBodyFocus(Player);
    }

    public void SetBodyFocusToForward() {
        // Also points the aim target ahead and keeps it there every Update until another aim call
        // replaces it.
        SetBodyFocus(null);
        SetAimTargetForward();
    }

    private void RotateTransformTowards(Transform T, Vector3 target, float RotationSpeed, bool ignoreVerticalRotation = false, bool lockXRotation = false) {
        // Turns T by the shortest per-axis Euler difference toward the target, limited to
        // RotationSpeed × deltaTime degrees in total. lockXRotation drops the pitch part.
        Vector3 targetEuler = Quaternion.LookRotation((target - T.transform.position).normalized, Vector3.up).eulerAngles;
        float currentRotationAmount = RotationSpeed * Time.deltaTime;
        Vector3 diff = Magic(T.rotation.eulerAngles, targetEuler);
        if (diff.magnitude > currentRotationAmount) {
            diff = diff.normalized * currentRotationAmount;
        }
        if (lockXRotation) {
            diff.x = 0;
        }
        T.transform.Rotate(diff);
    }

    public Vector3 Magic(Vector3 from, Vector3 to) {
        // Returns the per-axis difference to - from, wrapped into [-180, 180] degrees so turns
        // take the short way. Only angles above 360 are reduced first. Example: from y 350 to y 10
        // gives -340, wrapped to +20; from 10 to 350 gives -20.
        if (to.x > 360) {
            to.x = to.x % 360;
        }
        if (to.y > 360) {
            to.y = to.y % 360;
        }
        if (to.z > 360) {
            to.z = to.z % 360;
        }

        Vector3 returningVal = to - from;

        float absx = (returningVal.x > 0) ? returningVal.x : -returningVal.x;

        if (absx > 180) {
            returningVal.x = (returningVal.x > 0) ? -(360 - absx) : (360 - absx);
        }

        float absy = (returningVal.y > 0) ? returningVal.y : -returningVal.y;

        if (absy > 180) {
            returningVal.y = (returningVal.y > 0) ? -(360 - absy) : (360 - absy);
        }

        float absz = (returningVal.z > 0) ? returningVal.z : -returningVal.z;

        if (absz > 180) {
            returningVal.z = (returningVal.z > 0) ? -(360 - absz) : (360 - absz);
        }

        return returningVal;
    }

    public Quaternion GetBodyRotation() {
        return Body.rotation;
    }

    public Vector3 GetBodyPosition() {
        return this.transform.position;
    }

    public Quaternion GetHeadRotation() {
        return _eyes.rotation;
    }

    public Vector3 GetBodyFocusPoint() {

        // With no focus, the point is 5 m ahead along the current velocity, or along
        // transform.forward when still. As a side effect it overwrites V and moves
        // DebugFocusPoint.
        if (_bodyFocus == null) {
            if (!IsBrick) {
                V = (_agent.velocity != Vector3.zero) ? _agent.velocity : this.transform.forward;
            } else {
                if (_rigidbody.velocity != Vector3.zero)
                    V = _rigidbody.velocity;
            }

            if (V.magnitude != 0) {
                DebugFocusPoint.position = this.transform.position + V.normalized * 5;
                return this.transform.position + V.normalized * 5;
            } else {
                DebugFocusPoint.position = this.transform.position + this.transform.forward * 5;
                return this.transform.position + this.transform.forward * 5;
            }
        } else {
            DebugFocusPoint.position = _bodyFocus.position;
            return _bodyFocus.position;
        }
    }

    public void UpdateBodyFocus() {
        // Turns only while moving faster than 0.01 outside brick mode. Each step is clamped so it
        // never overshoots. Example: yaw 0, target 90, speed 90 deg/s and deltaTime 0.1 turn 9
        // degrees.
        if (GetCurrentVelocity().magnitude > 0.01f) {
            if (!IsBrick) {
                float angle = Quaternion.LookRotation((GetBodyFocusPoint() - this.transform.position).normalized, Vector3.up).eulerAngles.y;
                float diff = Magic(new Vector3(0f, bodyRotation, 0f), new Vector3(0f, angle, 0f)).y;
                float diffSign = Mathf.Sign(diff);
                float diffAbs = Mathf.Abs(diff);
                bodyRotation += Mathf.Clamp(BodyRotationSpeed * Time.deltaTime, -diffAbs, diffAbs) * diffSign;
            }
        }
        // Applied on every frame, in brick mode too, so the root yaw always equals bodyRotation.
        transform.rotation = Quaternion.Euler(0, bodyRotation, 0);
    }

    #endregion

    #region Movement again

    private void UpdateMovement() {
        // Feeds the animator the travel direction relative to facing, with (0,1) meaning straight
        // ahead, plus speed as a fraction of the current maximum.
        Vector2 bodyDirection = GetCurrentVelocity();

        Vector2 forwardGet = new Vector2(0f, 1f);
        Vector2 bodyRotationForCalculating = new Vector2(transform.forward.x, transform.forward.z);
        Vector2 bodyDirectionNormalized = bodyDirection.normalized;
        float angle = Mathf.Atan2(bodyRotationForCalculating.y, bodyRotationForCalculating.x) - Mathf.Atan2(bodyDirectionNormalized.y, bodyDirectionNormalized.x); // This is the error in the direction we are facing from the direction we want to be traveling in, in radians.
        // Rotates (0,1) by the facing-to-travel angle. Example: facing +x and moving +z gives
        // angle -π/2, sin 1, cos 0, and forwardGet (-1,0), which is strafing left. Moving at 2.5
        // with RunningSpeed 5 sends 0.5.
        float sin = -(float)Mathf.Sin(angle);
        float cos = (float)Mathf.Cos(angle);
        forwardGet = new Vector2(forwardGet.x * cos - forwardGet.y * sin, forwardGet.y * cos + forwardGet.x * sin).normalized;
        float sp = GetMovementMaxSpeed();
        // Standing has a maximum speed of 0, so a fixed forward direction and zero speed are sent
        // instead of dividing by zero.
        if (sp == 0) {
            _animator.UpdateMovement(new Vector2(0f, 1f), (float)0, (int)MovementType);
        } else {
            _animator.UpdateMovement(new Vector2(forwardGet.x, forwardGet.y), bodyDirection.magnitude / sp, (int)MovementType);
        }
    }

    #endregion

    #endregion

    #region Sight

    public bool CanSeePlayer() {

        Vector3 CurrentPlayerPosition = Player.position;
        NavMeshHit hit;
        NavMesh.SamplePosition(Player.position, out hit, 15f, 1);
        Vector3 PlayerPosition = hit.position;
        // A successful cone check restarts the after-glow. Each failing call subtracts deltaTime,
        // so several failing calls in one frame shorten the grace period.
        if (CanSeeTarget(Player, false)) {
            _currentCanSeeAfterGlow = canSeeAfterGlowTime;
            return true;
        } else {
            _currentCanSeeAfterGlow -= Time.deltaTime;
            return _currentCanSeeAfterGlow > 0;
        }
    }

    public bool CanSeePlayer360() {

        // Ignores the sight cone. It neither refreshes nor counts down the after-glow, so it only
        // reads what CanSeePlayer left.
        if (CanSeeTarget(Player, true)) {
            return true;
        }
        return _currentCanSeeAfterGlow > 0;
    }

    public void ForceSeePlayer() {
        _currentCanSeeAfterGlow = canSeeAfterGlowTime;
    }

    public bool CanSeeTarget(Transform target, bool disregardSightAngle) {
        bool result = false;
        // The cache is keyed only by target, so a result computed with one disregardSightAngle
        // setting is returned for the other until it expires.
        CanSeeCacheResult cacheValue = CheckCanSeeCache(target);
        if (cacheValue == CanSeeCacheResult.RequiresUpdate) {
            Vector3 V = target.position - _eyes.position;
            V.Normalize();
            Ray ray = new Ray(_eyes.position, V);
            List<Collider> nonoColliders = new List<Collider>();
            nonoColliders.AddRange(Body.GetComponentsInChildren<Collider>());
            // Sphere cast of radius 0.2 along the eye-to-target direction. The enemy's own body
            // colliders are removed and the rest sorted nearest first.
            RaycastHit[] hits = Physics.SphereCastAll(ray, 0.2f, sightDistance, eyesightLayerMask);
            List<RaycastHit> hitsList = hits.ToList();
            hitsList.RemoveAll(h => nonoColliders.Any(col => col == h.collider));
            hits = hitsList.ToArray();
            Array.Sort(hits, (h1, h2) => { return h1.distance.CompareTo(h2.distance); });

            if (hits.Length == 0) {
                result = false;
            }
            else {
                RaycastHit hit = hits[0];
                // Only the nearest hit counts, and its collider's transform must be the target
                // transform itself. Anything in between blocks sight.
                if (hit.collider != null && hit.collider.transform.GetInstanceID() == target.GetInstanceID()) {
                    if (!disregardSightAngle) {
                        // A target behind the eyes fails at once. Otherwise it must lie within
                        // SightAngle degrees of eye forward.
                        if (Vector3.Dot(_eyes.transform.forward, V) < 0) {
                            result = false;
                        }
                        else {
                            result = !(Vector3.Angle(_eyes.transform.forward, V) > SightAngle);
                        }
                    }
                    else {
                        result = true;
                    }
                }
                else {
                    result = false;
                }
            }
            UpdateCanSeeCache(target, result);
        }
        else {
            result = cacheValue == CanSeeCacheResult.True;
        }
        return result;
    }

    private CanSeeCacheResult CheckCanSeeCache(Transform target) {
        // An unknown target gets a fresh entry and needs a real test. A known one needs a new test
        // once its result is older than CanSeeCacheRefreshTime.
        if (!CanSeeCache.ContainsKey(target)) {
            CanSeeCache[target] = new CanSeeCacheData(target);
            return CanSeeCacheResult.RequiresUpdate;
        }
        CanSeeCacheData data = CanSeeCache[target];
        if (Time.timeSinceLevelLoad - data.Time > CanSeeCacheRefreshTime) {
            return CanSeeCacheResult.RequiresUpdate;
        }
        if (!data.Value) {
            return CanSeeCacheResult.False;
        }
        return CanSeeCacheResult.True;
    }
    private void UpdateCanSeeCache(Transform target, bool value) {
        CanSeeCacheData data = null;
        if (!CanSeeCache.ContainsKey(target)) {
            data = new CanSeeCacheData(target);
            CanSeeCache[target] = data;
        } else {
            data = CanSeeCache[target];
        }
        data.Value = value;
        // Stamped with level time, the same clock CheckCanSeeCache compares against.
        data.Time = Time.timeSinceLevelLoad;
    }

    public void StartLookingAt(Transform target) {
        _animator.LookAtIK.PushLookAtTarget(target);
    }

    public void StopLooking() {
        _animator.LookAtIK.StopLooking();
    }

    public bool PlayerIsInFrontOfEnemy(float maxAngle, out float signedAngle) {
        // Compares the player direction with the enemy's forward in the horizontal plane. The
        // limit is in degrees, while signedAngle is returned unconverted; callers use only its
        // sign to choose a turn direction.
        Vector3 playerPositionXZForward = Player.position - transform.position;
        playerPositionXZForward.y = 0f;
        playerPositionXZForward.Normalize();
        Vector3 enemyForward = transform.forward;
        enemyForward.y = 0f;
        enemyForward.Normalize();
        bool result = false;
        float rotation = SHMath.SignedAngle(playerPositionXZForward, enemyForward);
        if (Mathf.Abs(Mathf.Rad2Deg * rotation) <= maxAngle) {
            result = true;
        }
        signedAngle = rotation;
        return result;
    }
    #endregion

    #region Aiming


    public bool IsAiming { get; set; }

    public void SetAimTarget(Vector3 position) {
        // Aim origin is AimHeight above the feet. Example: a point 2 m from the origin with
        // MinimumAimDistance 5 is pushed out to 5 m along the same direction.
        Vector3 OriginHeight = this.transform.position + new Vector3(0f, AimHeight, 0f);
        Vector3 offset = position - OriginHeight;
        if(offset.magnitude < MinimumAimDistance) {
            position = OriginHeight + offset.normalized * MinimumAimDistance;
        }

        aimTarget.position = position;
        // Any explicit aim ends the keep-forward mode.
        keepAimTargetForward = false;
    }

    public void SetAimTargetAtPlayer() {
        Vector3 target = Vector3.zero;

        // Predictive aim with a gun leads the player by the bullet's travel time. Example: 20 m
        // away, projectile speed 40 and modifier 1 give 0.5 s, so a player moving at (4,0,0) is
        // led by 2 m. Other weapons lead by one frame.
        if (usePredictiveAiming) {
            Vector3 playerVelocity = PlayerController.Instance.GetEstimatedVelocity();
            target = Player.position + playerVelocity * Time.deltaTime;
            var gunWeapon = weapon as GunPejAiWeapon;
            if (gunWeapon != null) {
                float distanceToPlayer = (Player.position - transform.position).magnitude;
                float playerMovementForTimeToHit = distanceToPlayer / (gunWeapon.projectileSpeed * GameplayModifiers.CURRENT.GetEnemyBulletSpeedModifier());
                target = Player.position + playerVelocity * playerMovementForTimeToHit;

            }
        } else {
            target = Player.position;
        }

        // The spread offset is added after prediction and stays fixed until the next reroll.
        SetAimTarget(target + _CurrentShotSpreadOffset);
    }

    public void SetAimTargetSlightlyBelowPlayer() {
        Vector3 target = Player.position;
        target.y -= 0.1f;
        SetAimTarget(target);
    }

    public void SetAimTargetForward() {
        // Points 10 m ahead. The flag is set after SetAimTarget, which clears it.
        SetAimTarget(this.transform.position + this.transform.forward * 10);
        keepAimTargetForward = true;
    }

    private void RerollShotSpreadOffset() {
        // With Spread 1 the offset is up to 0.3 m in any direction, shifted 0.1 m down, so misses
        // tend to land low.
        _CurrentShotSpreadOffset = Vector3.zero;
        _CurrentShotSpreadOffset += UnityEngine.Random.insideUnitSphere * Spread * 0.3f;
        _CurrentShotSpreadOffset += Vector3.up * -0.1f * Spread;
    }

    private Vector3 GetTargetPredictedPosition(Vector3 targetPosition, Vector3 targetVelocity, Vector3 shootingPosition, float projectileSpeed, float shootDelay) {
        float travelTime = (targetPosition - shootingPosition).magnitude / projectileSpeed + shootDelay;

        return targetPosition + targetVelocity * travelTime;
    }

    public bool UpdateTargetReroll() {
        // Returns false while a reroll delay runs and on the frame the reroll happens, which holds
        // fire for those frames. The reroll also redraws predictive aiming.
        if (targetNeedsReroll) {
            targetRerollWait -= Time.deltaTime;

            if (targetRerollWait < 0) {
                RerollShotSpreadOffset();
                RefreshAimTarget();
                targetNeedsReroll = false;
                usePredictiveAiming = UnityEngine.Random.value < predictiveAimingChance;
            }
            return false;
        }
        return true;
    }
    public float GetAngleBetweenArmAndTarget() {
        return 0f;
    }

    public void RerollTarget() {
        // Delay of 0.05 s before the next reroll.
        targetNeedsReroll = true;
        targetRerollWait = 0.05f;
    }

    public void Aim() {
        // Only sets IsAiming; where the enemy aims is set by the SetAimTarget methods.
        IsAiming = true;
    }

    // concept of forcing the weapon to aim instantaneously on the specifed target
    public void InstantAimAtTarget(GameObject target) {
        // Maxes alertness, then turns _direction, Body and _eyes toward the target by at most 1999
        // × deltaTime degrees each, and tells the animator to aim there directly.
        weapon.ForceMaxWeaponAlertness();

        this.SetAimTarget(target.transform.position);
        this.RotateTransformTowards(_direction, aimTarget.position, 1999, true, false);
        this.RotateTransformTowards(Body, aimTarget.position, 1999, true, false);
        this.RotateTransformTowards(_eyes, aimTarget.position + new Vector3(0, 0, 0), 1999, false, false);
        this._animator.ForceAimTarget(target.transform.position);
    }

    public void SetAimTargetAt(Vector3 position) {
        SetAimTarget(position);
    }

    public void RefreshAimTarget() {
        SetAimTargetAtPlayer();
    }
    #endregion

    #region Shooting

    public bool isWeaponInRightPosition() {
        GunPejAiWeapon gun = weapon.GetComponent<GunPejAiWeapon>();
        if (gun != null) {
            // Casts from the eyes to the bullet spawn point against groundLayers. A blocked muzzle
            // cancels the sight after-glow and reports false. Non-gun weapons always pass.
            bool result = Physics.Raycast(_eyes.position, gun.bulletSpawnPoint.transform.position - _eyes.position, (gun.bulletSpawnPoint.transform.position - _eyes.position).magnitude, groundLayers);
            if (result) {
                _currentCanSeeAfterGlow = -1f;
            }
            return !result;
        }
        return true;
    }

    public bool HasGunWeapon() {
        return weapon is GunPejAiWeapon;
    }

    public void RemoveWeapon() {
        if (this.weapon != null) {
            // Recorders are released before the object is destroyed. The weapon field still points
            // at it until a new weapon is assigned.
            this.weapon.gameObject.ReleaseRecorders();
            Destroy(this.weapon.gameObject);
        }
    }

    public GameObject GetLastDroppedWeapon() {
        return LastDroppedWeapon;
    }

    public void DropWeapon(bool removeFromTree = true, bool stun = false, bool attachToEnemy = true) {
        // Civilians never drop anything, and the drop event is not raised for them.
        if (weapon is CivilianPejAiWeapon) {
            return;
        }
        // Melee weapons are not dropped or removed. The drop event still fires, with whatever
        // LastDroppedWeapon holds.
        if (weapon != null && !(weapon is MeleePejAiWeapon)) {
            LastDroppedWeapon = weapon.Drop(
                _direction.forward,
                _animator.transform.GetInstanceID()
                , null);

            GunPickup pickup = LastDroppedWeapon.GetComponent<GunPickup>();
            if (pickup != null) {
                if (dropsEmptyWeapon) {
                    pickup.ammoCount = 0;
                }
                // The pickup stays attached to the body only when the weapon's body part still has
                // a visible mesh. The last argument is 0.05 or 0.085 for stuns (katana or other)
                // and 0.001 or 0.35 otherwise.
                if (attachToEnemy) {
                    BriraroAiBodyPart f = weapon.GetComponentInParent<BriraroAiBodyPart>();
                    if (f.BodyPartMeshCutter != null &&
                        f.BodyPartMeshCutter.GetComponent<SkinnedMeshRenderer>().enabled) {
                        pickup.AttachToEnemy(weapon.transform.parent, weapon.transform.position, weapon.transform.rotation,
                            stun ? (weapon is KatanaPejAiWeapon ? 0.05f : 0.085f) : (weapon is KatanaPejAiWeapon ? 0.001f : 0.35f));
                        // A stun throws the pickup forward and up with a random spin. Example:
                        // forward (0,0,1) becomes (0,0.75,1), normalized to (0,0.6,0.8), then
                        // scaled by 3.5 to 7, so 5 gives (0,3,4).
                        if (stun) {
                            pickup.OverrideDetachVelocity = true;
                            Vector3 randomAng = UnityEngine.Random.onUnitSphere;
                            randomAng.z = 0f;
                            randomAng.Normalize();
                            pickup.DetachAngularVelocityOverride = randomAng * 10f;
                            pickup.DetachVelocityOverride = Body.forward;
                            pickup.DetachVelocityOverride = new Vector3(pickup.DetachVelocityOverride.x,0.75f,pickup.DetachVelocityOverride.z).normalized;
                            pickup.DetachVelocityOverride *= UnityEngine.Random.Range(3.5f,7f);
                        }
                    }
                }
            }


            // The held weapon is destroyed after the pickup was spawned from it. removeFromTree
            // then equips MeleeWeaponPrefab so the enemy always holds something.
            RemoveWeapon();

            if (removeFromTree) {
                PickupWeapon(MeleeWeaponPrefab, null, true);
            }
        }
        if (OnDropWeapon != null) {
            OnDropWeapon(LastDroppedWeapon);
        }
    }

    public void GoldifyBullets() {
        // Changes the material on every Bullet in the scene, not only this enemy's.
        Bullet[] currentBullets = FindObjectsOfType<Bullet>();
        for (int i = 0; i < currentBullets.Length; i++) {
            currentBullets[i].GetComponent<MeshRenderer>().material = GlobalShaderValueControl.Instance.GoldenBulletMaterial;
        }
    }

    public void InstantDetachPickups() {
        // Releases every pickup currently attached to this enemy's hierarchy.
        GunPickup[] childPickups = GetComponentsInChildren<GunPickup>();
        for(int i = 0; i < childPickups.Length; i++) {
            if (childPickups[i].IsAttachedToEnemy) {
                childPickups[i].DetachFromEnemy();
            }
        }
    }

    public void PickupWeapon(GameObject enemyWeaponPrefab, GameObject weaponPickup = null, bool startRecording = true) {
        // Order: destroy the old weapon, create the new one, set it up, raise the event, then
        // write its position again after the handlers run, and start its recorders last.
        this.RemoveWeapon();

        var X = Instantiate(enemyWeaponPrefab);
        if (weaponPickup != null) {
            X.transform.position = weaponPickup.transform.position;
            X.transform.rotation = weaponPickup.transform.rotation;
        } else {
            // The new instance has no parent, so local and world position are the same here.
            X.transform.localPosition = this.transform.position;
            X.transform.localRotation = Quaternion.identity;
        }
        weapon = X.gameObject.GetComponent<PejAiWeapon>();
        weapon.WeaponSpeedMultiplier = this.weaponSpeedMultiplier;
        if (AlwaysAlert) {
            weapon.ForceMaxWeaponAlertness();
            this.SetAimTargetAtPlayer();
        }
        weapon.Setup(weaponPickup,this);

        if (OnPickupWeapon != null) {
            OnPickupWeapon(weapon);
        }

        if (weaponPickup != null) {
            weapon.transform.position = weaponPickup.transform.position;
            weapon.transform.rotation = weaponPickup.transform.rotation;
        } else {
            weapon.transform.position = this.transform.position;
            weapon.transform.rotation = Quaternion.identity;
        }

        if (startRecording) {
            var x = weapon.GetComponentsInChildren<LanridorThis>();
            foreach (var component in x) {
                component.StartRecording();
            }
        }
    }

    public bool PickupWeaponPickup(GameObject weaponPickup) {
        // Only an enabled GunPickup is consumed: it is notified, the matching enemy weapon is
        // equipped at its pose, and the pickup is deactivated and destroyed. Otherwise nothing
        // changes and false is returned.
        bool result = false;
        if (weaponPickup.GetComponent<GunPickup>().isActiveAndEnabled) {
            Rigidbody rigidBody = weaponPickup.GetComponent<Rigidbody>();
            if (rigidBody != null) {
                rigidBody.isKinematic = false;
            }
            weaponPickup.gameObject.isStatic = true;
            weaponPickup.GetComponent<GunPickup>().OnEnemyPickup();
            this.PickupWeapon(weaponPickup.GetComponent<GunPickup>().enemyGunPrefab, weaponPickup);
            weaponPickup.SetActive(false);
            LanridorThisExtensionMethods.ReleaseRecorders(weaponPickup);
            Destroy(weaponPickup);
            result = true;
        }
        return result;
    }
    
    public bool WantsPickupCheckBrawler() {
        // Always searches anew, for melee pickups only. It wants one only while the player is more
        // than 1.5 m away and the pickup is under 1.5 m of path away, and it reserves the pickup
        // each time it says yes.
        if (!canPickupWeapons) {
            gunToPickup = null;
            return false;
        }
        float distance = 0f;
        GameObject tmp = GetNearestGunPickup(out distance, BriraroAiController.WeaponPickupMask.MeleeWeapon);
        if (tmp != null && Vector3.Distance(GetGroundPosition(Player.position), this.transform.position) > 1.5f &&
            distance < 1.5f) {
            gunToPickup = tmp;
            gunToPickup.GetComponent<GunPickup>().IsReserved = true;
            return true;
        }
        gunToPickup = null;
        return false;
    }
    public bool WantsPickupCheck() {
        // Keeps an existing choice. Otherwise it takes the nearest reachable pickup of any type,
        // if its straight-line distance is shorter than the distance to the player's ground point.
        if (!canPickupWeapons) {
            gunToPickup = null;
            return false;
        }
        if (gunToPickup != null) {
            return true;
        }
        GameObject tmp = GetNearestGunPickup();
        if (tmp != null && Vector3.Distance(tmp.transform.position, this.transform.position) <
            Vector3.Distance(GetGroundPosition(Player.position), this.transform.position)
           ) {
            gunToPickup = tmp;
            gunToPickup.GetComponent<GunPickup>().IsReserved = true;
            return true;
        }
        gunToPickup = null;
        return false;
    }

    public bool WantsPickupGunCheck() {
        // Keeps an existing choice, or reserves the nearest reachable gun pickup at any distance.
        if (!canPickupWeapons) {
            gunToPickup = null;
            return false;
        }
        if (gunToPickup != null) {
            return true;
        }
        gunToPickup = GetNearestGunPickup(BriraroAiController.WeaponPickupMask.Gun);
        if (gunToPickup != null) {
            gunToPickup.GetComponent<GunPickup>().IsReserved = true;
        }
        return gunToPickup != null;
        
    }

    public bool WantsPickupMeleeWeaponCheck() {
        // Keeps an existing choice, or reserves the nearest reachable melee pickup at any
        // distance.
        if (!canPickupWeapons) {
            gunToPickup = null;
            return false;
        }
        if (gunToPickup != null) {
            return true;
        }
        gunToPickup = GetNearestGunPickup(BriraroAiController.WeaponPickupMask.MeleeWeapon);
        if (gunToPickup != null) {
            gunToPickup.GetComponent<GunPickup>().IsReserved = true;
        }
        return gunToPickup != null;
    }

    public bool WantsPickupClosestMeleeWeaponCheck() {
        // Like WantsPickupCheck, but only melee pickups count.
        if (!canPickupWeapons) {
            gunToPickup = null;
            return false;
        }
        if (gunToPickup != null) {
            return true;
        }
        GameObject tmp = GetNearestGunPickup(BriraroAiController.WeaponPickupMask.MeleeWeapon);
        if (tmp != null && Vector3.Distance(tmp.transform.position, this.transform.position) <
            Vector3.Distance(GetGroundPosition(Player.position), this.transform.position)
           ) {
            gunToPickup = tmp;
            gunToPickup.GetComponent<GunPickup>().IsReserved = true;
            return true;
        }
        gunToPickup = null;
        return false;
    }
    
    public GameObject GetNearestGunPickup(BriraroAiController.WeaponPickupMask weaponPickupMask = BriraroAiController.WeaponPickupMask.All) {
        float distance = 0f;
        return GetNearestGunPickup(out distance, weaponPickupMask);
    }

    public GameObject GetNearestGunPickup(out float distance, BriraroAiController.WeaponPickupMask weaponPickupMask) {
        // Scans the children of Folders.Pickups and keeps the shortest reachable path. distance
        // returns that length, or float.MaxValue when none qualifies.
        Transform previousOne = null;
        Vector3 origin = this.transform.position;
        Transform pickups = Folders.Pickups;

        float tmpDistance = float.MaxValue;
        for (int i = 0; i < pickups.childCount; i++) {
            var child = pickups.GetChild(i);
            GunPickup gp = child.gameObject.GetComponent<GunPickup>();
            // Skips pickups that are missing, disabled, without an enemy prefab, used, unpickable,
            // reserved by another enemy, inactive, or still moving faster than 3 m/s. Each
            // candidate needs a Rigidbody for the speed check.
            if (gp == null) {
                continue;
            }
            if (!gp.isActiveAndEnabled) {
                continue;
            }
            if (gp.enemyGunPrefab == null) {
                continue;
            }
            if (gp.used) {
                continue;
            }
            if (gp.unpickableByEnemy) {
                continue;
            }
            if (gp.IsReserved) {
                continue;
            }
            if (!child.gameObject.activeSelf) {
                continue;
            }
            if (child.gameObject.GetComponent<Rigidbody>().velocity.magnitude > 3) {
                continue;
            }
            switch (weaponPickupMask) {
                case WeaponPickupMask.MeleeWeapon:
                    if (child.gameObject.GetComponent<SimpleMeleeWeaponPickup>() == null) {
                        continue;
                    }
                    break;
                case WeaponPickupMask.Gun:
                    if (child.gameObject.GetComponent<SimpleMeleeWeaponPickup>() != null) {
                        continue;
                    }
                    break;
            }
            // A path that is not complete still counts when the pickup lies within 1 m of a point
            // 1 m above the enemy's feet. Its length is that of the partial path.
            NavMeshPath path = new NavMeshPath();
            _agent.CalculatePath(child.position, path);
            bool reachable = path.status == NavMeshPathStatus.PathComplete;
            distance = GetPathLenght(path);
            if (!reachable) {
                Vector3 posTransform = this.transform.position;
                posTransform.y++;
                if (Vector3.Distance(posTransform, child.position) <= 1) {
                    reachable = true;
                }
            }

            if (distance < tmpDistance && reachable) {
                tmpDistance = distance;
                previousOne = child;
            }
        }
        distance = tmpDistance;
        if (previousOne != null) {
            return previousOne.gameObject;
        }
        return null;
    }
    
    void OnWeaponPicked() {
        // Called by the animator at the grab moment. It equips the reserved pickup and signals
        // WeaponPickupBehaviour through weaponPicked.
        PickupWeaponPickup(gunToPickup);
        weaponPicked = true;
    }

    public bool IsMelee() {
        // MeleePejAiWeapon marks a bare-handed enemy here, and KatanaPejAiWeapon an enemy holding
        // a melee weapon.
        return weapon is MeleePejAiWeapon;
    }

    public bool HasMeleeWeapon() {
        return weapon is KatanaPejAiWeapon;
    }

    #endregion

    #region Melee Combat
    public bool IsPlayerInMeleeDistance() {
        // Full 3D distance, unlike the horizontal melee-gun check below.
        return GetDistanceToPlayer() < MeleeAttackDistance;
    }

    public bool IsPlayerInMeleeGunattackDistance() {
        Vector3 V1 = this.transform.position;
        Vector3 V2 = Player.position;
        V1.y = 0f;
        V2.y = 0f;

        // Horizontal distance only, so height differences do not matter.
        return Vector3.Distance(V1, V2) < MeleeGunAttackDistance;
    }

    public bool ChasePlayerCheck() {
        // Latches: once true it stays true.
        if (!chasePlayer) {
            chasePlayer = Vector3.Distance(this.transform.position, Player.position) < MinimumMeleeDistanceToPlayer;
        }
        return chasePlayer;
    }

    public bool AwarenessCheck() {
        // Every AwarenessWaitTime seconds there is a 90% chance to run the cone sight test. With
        // 0.2 that is about 4.5 tests a second on average. Once set, awareness is not cleared
        // here.
        if (WaitAware) {
            IsAware = true;
        }
        else {
            AwarenessWaiter -= Time.deltaTime;
            if (AwarenessWaiter < 0) {
                if (UnityEngine.Random.value > 0.1f) {
                    if (CanSeePlayer()) {
                        IsAware = true;
                    }
                }
                AwarenessWaiter = AwarenessWaitTime;
            }
        }
        return IsAware;
    }
    #endregion


    public bool IsAwareCheck() {
        return IsAware;
    }

    public void WeaponPrepare() {
        // Only requests; UpdateAlertness applies it in this frame's Update.
        AlertnessRising = 1;
    }

    public void WeaponLower() {
        AlertnessRising = -1;
    }

    void UpdateAlertness() {
        // Runs every frame, so the weapon must never be null here.
        if (AlwaysAlert) {
            weapon.SetFullyAlerted();
        }
        if (AlertnessRising == 1) {
            weapon.SetWeaponAlertness(true);
        } else if (AlertnessRising == -1) {
            weapon.SetWeaponAlertness(false);
        }
        AlertnessRising = 0;
    }

    public void ForceMaxWeaponAlertness() {
        weapon.ForceMaxWeaponAlertness();
    }

    public void ForceMinWeaponAlertness() {
        weapon.ForceMinWeaponAlertness();
    }

    void UpdateGuard() {
        // Hysteresis keeps the pose from flickering at the edge. Example: with guardDistance 5 the
        // guard rises under 5 m, drops beyond 6 m, and is unchanged between.
        if (guard) {
            Vector3 V1 = this.transform.position;
            Vector3 V2 = Player.position;
            V1.y = 0;
            V2.y = 0;
            float dist = Vector3.Distance(V1, V2);
            if (dist < guardDistance) {
                _animator.Guard = true;
            } else if(dist > guardDistance * 1.2f) {
                _animator.Guard = false;
            }
        } else {
            _animator.Guard = false;
        }
    }

    #region Camping

    public void CampingPointNavigation() {
        // Frees any probe claim, then claims the closest camping point. Within 0.2 m of it the
        // enemy stays where it is.
        if (CurrentProbe != null) {
            CurrentProbe.IsTaken = false;
            CurrentProbe = null;
        }
        float distance = 0f;
        currentCampingPoint = AIEnvironment.Instance.GetClosestCampingPoint(this.transform.position, out distance);
        if (currentCampingPoint != null) {
            if (distance < 0.2f) {
                NavigationTarget.position = this.transform.position;
                _agent.SetDestination(NavigationTarget.position);
            } else {
                NavigationTarget.position = currentCampingPoint.Position;
                _agent.SetDestination(NavigationTarget.position);
            }
        }
    }
    #endregion

    #region Civilian

    public void MakeCivilian() {
        // Drops the current weapon, which may equip the melee prefab, then replaces it with the
        // civilian weapon.
        DropWeapon(true, false, true);
        PickupWeapon(CivilianWeaponPrefab);
    }

    public bool IsCivilian() {
        return weapon is CivilianPejAiWeapon;
    }
    #endregion
    #region Stun

    float GetStunProgress() {
        return Mathf.Clamp((StunTimer / StunTime), 0.0f, 1.0f);
    }

    public void Stun() {
        // The slowdown mark and the 6 m alert happen on every call, even for dead or unstunable
        // enemies.
        BralarixRecorder.Current.MarkCurrentFrameForSlowdownEvent(LanridorSlowdownEvent.Stun);
        BriraroAiManager.CURRENT.AlertInRadius(this.transform.position, 6f, 0f, 0f);

        if (!IsDead && !unstunable) {

            // Setup happens only on the first stun. A repeated stun while stunned only restarts
            // the timer below.
            if (!IsStunned()) {
                ReleaseProbe();
                this.SetMovement(Movement.Standing);
                // Brick mode is reset before it is enabled, so agent and rigidbody state start
                // clean.
                this.DisableBrickMode();
                this.ResetScriptSubTree();
                // Random slide target 100 m away in the horizontal plane. Stun(Vector3) may
                // replace it.
                Vector2 v = UnityEngine.Random.insideUnitCircle;
                stunDestination = this.transform.position + new Vector3(v.x, 0f, v.y) * 100f;
                frozenDirection = (stunDestination - this.transform.position).normalized;
                this.EnableBrickMode();

                // Gun holders blend in the gunfight layer. Bare hands and katanas do not.
                if (!(this.weapon is MeleePejAiWeapon) && !(this.weapon is KatanaPejAiWeapon)) {
                    this._animator.GunfightLayerBlend.ValueScale = this._animator.GunFightLayerWeight;
                    this._animator.GunfightLayerBlend.Play();
                }

                OnStun();

                chasePlayer = true;

                // Conversion happens before the drop. DropWeapon then returns early for the
                // civilian weapon, so the enemy stays civilian.
                if (this.weapon is MeleePejAiWeapon && MakeCivilianOnStun) {
                    MakeCivilian();
                }

                this.DropWeapon(true, true, true);
            }

            float timeModified = 1f;
            // ShortEnemyStun is checked last, so with both modifiers the factor is 0.5. Example:
            // StunTime 2 with LongEnemyStun gives 4 seconds.
            if (GameplayModifiers.CURRENT.LongEnemyStun) {
                timeModified = 2f;
            }
            if (GameplayModifiers.CURRENT.ShortEnemyStun) {
                timeModified = 0.5f;
            }

            StunTimer = StunTime * timeModified;

            AnalProbe.ActionListBuilder.Append("s");
        }
        // Chooses the next stun animation on every call, including dead and unstunable enemies.
        _animator.SetNextStunAnim();
    }

    public void Stun(Vector3 direction) {
        Stun();
        // Replaces the random slide target with the hit direction. StunnedBehaviour reads it on
        // entry, which happens on a later evaluation after a first stun.
        stunDestination = gameObject.transform.position + (direction.normalized * 100f);
        Vector3 localDestination = gameObject.transform.InverseTransformPoint(stunDestination);
        // When the push points behind the enemy, its sideways part is removed so it slides
        // straight back. Example: local (30,0,-95) becomes (0,0,-95).
        if (localDestination.z < 0f) {
            localDestination.x = 0f;
        }
        stunDestination = gameObject.transform.TransformPoint(localDestination);
    }

    public bool IsStunned() {
        // Stunned exactly while the timer is positive.
        return StunTimer > 0.0f;
    }

    public void EndStun() {
        // Same cleanup as StunnedBehaviour.OnExit, but it raises OnStunEnd without a null check.
        StunTimer = -1;
        DisableBrickMode();
        OnStunEnd();
    }

    #endregion

    #region Death

    public void Kill(Bullet bullet = null) {
        IsDead = true;
        ReleaseProbe();
        this.DisableBrickMode();

        // The weapon is dropped without re-equipping, and the tree is reset before the controller
        // unregisters.
        this.DropWeapon(false, false, true);
        this.ReevaluateBehaviourTree();
        BriraroAiManager.CURRENT.UnregisterController(this);
        // Alerts enemies within 10 m of a point 1.4 m above the feet.
        BriraroAiManager.CURRENT.AlertInRadius(this.transform.position + new Vector3(0f, 1.4f, 0f), 10f, 0.25f, 5f);

        // Destroy takes effect at the end of the frame, so the ghost below still spawns at the
        // enemy's current position.
        Destroy(this.gameObject);
        Destroy(this.NavigationTarget.gameObject);
        Instantiate(ghostPrefab, this.transform.position, Quaternion.identity);

        if (currentCampingPoint != null) {
            currentCampingPoint.Checked = false;
        }

        AnalProbe.ActionListBuilder.Append("k");

        if (bullet != null && bullet.Weapon != null) {
            bullet.Weapon.ReportKill(bullet.ShotId);
        }

        if (OnKill != null) {
            OnKill();
        }
    }
    #endregion

    #region Eventing

    private void DynamicCollisionWithPlayer() {
        Vector3 origin = this.transform.position;
        Vector3 player = Player.position;
        // The enemy and the player overlap when the height difference is under the capsule height
        // and the horizontal distance is under its radius.
        float playerHeight = Mathf.Abs(player.y - origin.y);

        origin.y = 0;
        player.y = 0;

        float distance = Vector3.Distance(origin, player);
        if (playerHeight < _obstruction.height && distance < _obstruction.radius) {
            // A player inside half the radius while falling counts as landing on the enemy: a
            // strong shake, a jump-kill count, a reaction on the head, and particles about 0.9 m
            // ahead of the player's feet.
            if (distance < _obstruction.radius * 0.5f) {
                Vector3 playerVelocity = PlayerActions.CURRENT.GetComponent<CharacterController>().velocity;
                if (playerVelocity.y < 0) {
                    PlayerActions.ShakeGlowReaction(10f);
                    if (AchievementManager.Instance != null) {
                        AchievementManager.Instance.WeaponAchievement.jumpKills++;
                    }
                    enemyBody.head.JumpedOnAttackReaction(playerVelocity);
                    Vector3 particlePosition = PlayerActions.CURRENT.transform.position;
                    particlePosition.y -= 1.6f;
                    particlePosition += Player.transform.forward * 0.9f;
                    StaticParticles.InstantiateParticles(GoombaTakedownParticles, particlePosition, Player.transform.rotation);
                }
            }

            // Points from the enemy toward the player in the horizontal plane.
            Vector3 toEnemy = player - origin;
            toEnemy.Normalize();
           
            // The overlap is resolved by moving the player away, unless Environment geometry lies
            // within the overlap plus the player's radius behind them, in which case the enemy
            // moves back instead. Example: radius 0.5 at distance 0.2 moves one of them 0.3 m.
            if (Physics.Raycast(Player.transform.position, toEnemy, (_obstruction.radius - distance) + Player.GetComponent<CharacterController>().radius, 1<< LayerMask.NameToLayer("Environment"))) {
                this.transform.position -= toEnemy * (_obstruction.radius - distance);
            } else {
                Player.transform.position += toEnemy * (_obstruction.radius - distance);
            }
        }
    }
    #endregion

    #region Player

    public void SetPlayer() {
        // Looked up only once for all controllers, because Player is static.
        if (Player == null) {
            Player = GameObject.FindWithTag("Player").transform;
        }
    }

    public bool PlayerCanSeeMe() {
        // A 60-degree angle test from the standard camera with no occlusion check, so walls do not
        // hide the enemy.
        return Vector3.Angle(CameraManager.Instance.StandardCameraTransform.forward, this.transform.position - CameraManager.Instance.StandardCameraTransform.position) < 60f;
    }

    public bool PlayerHasWeapon() {
        // The player counts as armed when the held weapon is anything other than a TakedownWeapon.
        return HandManager.THIS.weapon.GetType() != typeof(TakedownWeapon);
    }

    public bool PlayerIsArmedAwerenessCheck() {
        // Same as AwarenessCheck with a fixed 0.2 s interval, and it also requires the player to
        // be armed. Both checks share AwarenessWaiter.
        if (WaitAware) {
            IsAware = true;
        } else {
            AwarenessWaiter -= Time.deltaTime;
            if (AwarenessWaiter < 0) {
                if (UnityEngine.Random.value > 0.1f) {
                    if (CanSeePlayer() && PlayerHasWeapon()) {
                        IsAware = true;
                    }
                }
                AwarenessWaiter = 0.2f;
            }
        }
        return IsAware;
    }
    #endregion

    #region GeneralEnemyMethods
    #region Distances

    public float GetDistanceToPlayer() {
        return Vector3.Distance(this.transform.position, Player.position);
    }

    public int ReduceAndGetStunHitpointCount() {
        // Decrements first and then returns the result. Example: the default of 2 returns 1 on the
        // first call and 0 on the second.
        this.stunHitpointCount--;
        return stunHitpointCount;
    }

    #endregion

    public bool IsPlayerCamping() {
        return false;
    }

    #endregion
}
