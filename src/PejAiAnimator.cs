/*
 * Drives an AI character's Mecanim animator and Final IK rig from the state of its controller,
 * held in mind. Start subscribes to the controller's pickup, drop, stun, grab and kill events.
 * Their handlers set animator parameters, tween the melee layer weights and attach guns to sockets
 * chosen by weapon type. Each frame, Update blends the effects, gunfight, shooting and melee layer
 * weights from weapon alertness, grab weight and a blend curve, and plays a short aim-IK curve
 * after some shots. LateUpdate runs after animation and applies aiming, body placement, turn
 * flags, spine twist, look-at, grab IK and weapon IK in a fixed order. Kill removes the IK, turns
 * the limbs into a ragdoll and destroys the object after a delay.
 */
using System;
using System.Collections.Generic;
using Holoville.HOTween.Core;
using UnityEngine;
using HOTween = Holoville.HOTween.HOTween;
using System.Linq;
using RootMotion.FinalIK;
using Utilities;

public class PejAiAnimator : MonoBehaviour
{
  /// <summary>
  /// Invoked from LateUpdate on every frame that the grab weight is above zero and the right-hand
  /// bone is within 0.1 units of mind.gunToPickup. OnDestroy clears it.
  /// </summary>
  public BriraroAiController.AnimationEventDelegate OnWeaponPickedEvent;

  [Header("General")]
  public BriraroAiController mind;

  public Animator animator;

  public LODLevel CurrentLOD;

  public PejAiPoser Poser;

  [Header("IK")]
  public FullBodyBipedIK IKSolverX;

  public GrounderFBBIK IKGrounder;

  [Header("Body")]
  public Transform RightHand;

  public Transform Spine;

  public Transform Head;

  [Header("LookAt")]
  public Transform LookAt;

  public PejAiLookAtController LookAtIK;

  public AnimationCurve WalkSpeedToAnimSpeed = new AnimationCurve();

  public AnimationCurve RunSpeedToAnimSpeed = new AnimationCurve();

  /// <summary>
  /// Sampled over normalized time 0..1 to set the weapon socket's AimIK weight during the 0.25 s
  /// after a qualifying shot.
  /// </summary>
  public AnimationCurve ShootAimIKWeight = new AnimationCurve();

  /// <summary>
  /// The variant tables are static, so every character walks one shared cycle. Init shuffles the
  /// cycle, and each Start advances it.
  /// </summary>
  private static AnimationVariants IdleVariants = new AnimationVariants("Idle", 4);

  private static AnimationVariants PistolAimVariants = new AnimationVariants("PistolAim", 7);


  private static AnimationVariants PunchVariants = new AnimationVariants("MeleeAttack", 4);

  private static AnimationVariants StunVariants = new AnimationVariants("StunVariant", 3);

  private static AnimationVariants GuardVariants = new AnimationVariants("GuardVariant", 2);

  [Header("Weapon")]
  public List<WeaponSocket> WeaponSockets = new List<WeaponSocket>();

  public float weaponRotationTime = 1f;

  [ShowInDebug]
  public Quaternion weaponBaseRotation = Quaternion.identity;

  [ShowInDebug]
  public Vector3 weaponBasePosition = Vector3.zero;

  /// <summary>
  /// Set when a gun is attached. After a drop it is cleared only when the dropped socket's
  /// OnDeactiveIK callback fires.
  /// </summary>
  private WeaponSocket currentWeaponSocket;

  private PejAiWeapon weapon;

  private Transform leftHandMarker;

  [Header("Gunfight")]
  public Utilities.AnimationCurveEx GunfightLayerBlend = new Utilities.AnimationCurveEx();

  public AnimationCurve GunfightLayerToAimIK = new AnimationCurve();

  private float gunIKWeight;

  [Header("Melee Weapon")]
  public Transform MeleeWeaponSocket;

  public IK meleeWeaponIK;

  /// <summary>
  /// HOTween writes this field by the name string "meleeLayerWeight", so renaming it breaks
  /// EnterMelee and ExitMelee.
  /// </summary>
  [ShowInDebug]
  public float meleeLayerWeight;

  /// <summary>
  /// HOTween writes this field by the name string "meleeWeaponLayerWeight" in EnterMeleeWeapon and
  /// ExitMeleeWeapon.
  /// </summary>
  [ShowInDebug]
  public float meleeWeaponLayerWeight;

  private float meleeIKWeight;

  [Header("Weapon Picking")]
  public Transform RightHandGrab;

  public Transform RightHandGrabOld;

  private float grabIKWeight;

  [Header("Debug")]
  public Transform DebugControllerDirection;

  public Transform DebugBodyDirection;

  public Transform DebugMovementDirection;

  public Transform DebugAimingDirection;

  #region xfields

  private Vector3 smoothAgentVelocity;

  private Vector3 smoothGunForward;

  /// <summary>
  /// Eases toward effectLayerWeightTarget in Update. onStun sets the target to 1 and onStunEnd sets
  /// it back to 0.
  /// </summary>
  private float effectLayerWeightNow;

  private float effectLayerWeightTarget;

  /// <summary>
  /// Only the pistol branch of OnPickupWeapon sets this. It picks which of the two gunfight layers
  /// receives the weight.
  /// </summary>
  private bool useGunfighPistolLayer;

  private Vector3 desiredView = Vector3.zero;

  private Vector3 desiredRotation = Vector3.zero;

  private Vector3 desiredAimTarget = Vector3.zero;

  private Vector3 oldView = Vector3.zero;

  private Vector3 oldRotation = Vector3.zero;

  private Vector3 oldAimTarget = Vector3.zero;

  private Vector3 currentAimTarget = Vector3.zero;

  private float oldSpeed;

  private float desiredSpeed;

  private float updateDirectionFrequency = 0.01f;

  private float updateDirectionTimer = float.MinValue;

  private float lastAngularSpeed;

  /// <summary>
  /// Raised by a qualifying shot. While it is set, Update drives the AimIK weight along
  /// ShootAimIKWeight until animAimIKWeightTotalTime has elapsed.
  /// </summary>
  private bool animAimIKWeight;

  private float animAimIKWeightElapsedTime;

  private float animAimIKWeightTotalTime = 0.25f;

  public float GunFightLayerWeight { get { return gunFightLayerWeight; } }

  private float aimBodyAngle;

  private float gunFightLayerWeight;

  /// <summary>
  /// UpdateGrabbing lerps grabIKWeight from this start value to grabIKWeightDesired over grabLength
  /// (0.2 s), counting time in grabTimeElapsed.
  /// </summary>
  private float grabIKWeightOld = 0.0f;

  private float grabIKWeightDesired = 0.0f;

  private float grabTimeElapsed = 0.0f;

  private float weaponRotationElapsedTime = 0.0f;

  /// <summary>
  /// While true, UpdateWeaponRotationAnim moves the weapon from its captured local pose to the
  /// socket origin.
  /// </summary>
  private bool weaponRotationAnim = false;

  private float grabLength = 0.2f;

  // Get states
  protected Vector2 currentDirection = Vector2.zero;

  public float directionInterpolationSpeed = 0.1f;

  public float speedInterpolationSpeed = 0.1f;

  public AnimationCurve DirectionInterpolationCurve = new AnimationCurve();

  /// <summary>
  /// Holds three samples for GetCachedDirection, which returns each input three calls late.
  /// </summary>
  protected Vector2[] directionBuffer = new Vector2[3];

  /// <summary>
  /// Rises and falls at 1 per second with mind.IsAiming, is scaled by the gunfight weight, and is
  /// zeroed on stun.
  /// </summary>
  private float aimingBlend = 0f;

  private const float aimingBlendSpeed = 1f;

  private float prevBodyRotation = 0f;

  protected float bodyRotationTime = 0.5f;

  protected float currentSpeed;

  protected int directionBufferIndex;

  protected int directionBufferLength;

  /// <summary>
  /// Set by Kill. On the next Update the animator is disabled, both IK components are destroyed and
  /// this component removes itself.
  /// </summary>
  private bool toKill;
  #endregion

  /// <summary>
  /// Reads and writes the animator's "Guard" bool. It reads false when no animator is assigned.
  /// </summary>
  public bool Guard
  {
    get { return animator != null && animator.GetBool("Guard"); }
    set
    {
      if (animator != null)
      {
        animator.SetBool("Guard", value);
      }
    }
  }

  /// <summary>
  /// -1, which Awake sets, means no override. Any other value is written straight into the idle and
  /// pistol-aim parameters in Start.
  /// </summary>
  public int OverrideIdlePose { get; set; }

  public int OverridePistolAimPose { get; set; }

  public int OverridePunchAnim { get; set; }

  /// <summary>
  /// Call at the first initialization of enemies to randomize the cycle of 
  /// enemie variants
  /// </summary>
  public static void Init()
  {
    // Set different variants with the same rule for all enemies
    IdleVariants.Randomize();
    // Copy runs after the shuffle, so the first four pistol-aim entries follow the idle order and
    // entries 4 to 6 stay unshuffled. Both cycles advance once per Start, so the first four
    // characters get matching idle and aim values. The fifth character gets idle index 0 again but
    // pistol-aim value 4, because the aim table has seven entries.
    PistolAimVariants.Copy(IdleVariants);
    PunchVariants.Randomize();
    StunVariants.Randomize();
    GuardVariants.Randomize();
  }

  private void Awake()
  {
    // Awake runs before Start, so the overrides stay -1 unless another component sets them in
    // between.
    OverrideIdlePose = -1;
    OverridePistolAimPose = -1;
  }

  public void SetNextPunchAnim()
  {
    PunchVariants.SetNextVariant(animator);
  }

  public void SetNextStunAnim()
  {
    StunVariants.SetNextVariant(animator);
  }

  private void Start()
  {
    // Each subscription here is mirrored in OnDestroy, so adding a handler needs a matching
    // removal there.
    mind.OnPickupWeapon += OnPickupWeapon;
    mind.OnKill += onKill;
    mind.OnStun += onStun;
    mind.OnStunEnd += onStunEnd;
    mind.OnGrab += onGrab;
    mind.OnGrabEnd += onGrabEnd;
    mind.OnDropWeapon += onDropWeapon;

    // Pointing at the character's own transform means a grab event naming this transform is
    // ignored by onGrab.
    RightHandGrab = transform;
    // RightHandGrabOld is detached so it can hold a world pose after the grab target is gone. It
    // is no longer a child, so OnDestroy destroys it explicitly.
    RightHandGrabOld.SetParent(null);

    mind._lookAtTarget = LookAt;

    // The setter is private, so the weapon-damage window is reset here on start.
    MeleeWeaponDamage = false;

    if (animator != null && (animator.GetBehaviour<BriraroAiAnimationsScript>() != null))
    {
      // Gives the animator's state-machine behaviour a reference to this character's controller.
      animator.GetBehaviour<BriraroAiAnimationsScript>().Controller = mind;
    }

    if (OverrideIdlePose == -1)
    {
      IdleVariants.SetNextVariant(animator);
      PistolAimVariants.SetNextVariant(animator);
    }
    else
    {
      animator.SetFloat(IdleVariants.ParameterName, OverrideIdlePose);
      animator.SetFloat(PistolAimVariants.ParameterName, OverrideIdlePose);
    }


    PunchVariants.SetNextVariant(animator);
    GuardVariants.SetNextVariant(animator);

    StunVariants.SetNextVariant(animator);
  }

  private void OnDestroy()
  {
    if (mind != null)
    {
      mind.OnPickupWeapon -= OnPickupWeapon;
      mind.OnKill -= onKill;
      mind.OnStun -= onStun;
      mind.OnStunEnd -= onStunEnd;
      mind.OnGrab -= onGrab;
      mind.OnGrabEnd -= onGrabEnd;
      mind.OnDropWeapon -= onDropWeapon;
    }
    OnWeaponPickedEvent = null;
    if (RightHandGrabOld != null && RightHandGrabOld.gameObject != null)
    {
      Destroy(RightHandGrabOld.gameObject);
    }

    if (Poser != null)
    {
      Destroy(Poser);
    }
  }

  /// <summary>
  /// The socket is cleared lazily when its IK has faded out, and only if it is still the current
  /// one. A socket attached by a later pickup therefore survives the callback.
  /// </summary>
  void onDropWeapon(GameObject droppedWeapon)
  {
    weapon = null;
    leftHandMarker = null;
    if (currentWeaponSocket != null)
    {
      currentWeaponSocket.OnDropWeapon(droppedWeapon);
      var droppedSocket = currentWeaponSocket;
      droppedSocket.OnDeactiveIK = () =>
      {
        if (currentWeaponSocket == droppedSocket)
          currentWeaponSocket = null;
      };
    }
  }
  /// <summary>
  /// The cached weapon is taken from mind.weapon before the null check, so a null argument still
  /// refreshes it.
  /// </summary>
  public void OnPickupWeapon(PejAiWeapon wpn)
  {
    weapon = mind.weapon;
    if (wpn == null)
    {
      return;
    }


    // Melee weapons are parented to MeleeWeaponSocket with a zero local pose and use no
    // melee-weapon IK. The melee layer is tweened in and the melee-weapon layer out.
    if (wpn is MeleePejAiWeapon)
    {
      leftHandMarker = null;
      EnterMelee();
      ExitMeleeWeapon();
      wpn.transform.SetParent(MeleeWeaponSocket);
      wpn.transform.localPosition = Vector3.zero;
      wpn.transform.localRotation = Quaternion.identity;

      meleeWeaponIK.gameObject.SetActive(false);

      return;
    }

    // The katana branch uses the melee-weapon layer, steers the left hand with the katana's
    // LeftHandGrip through meleeWeaponIK, and sets OneHandedWeapon to 1 or 0.
    if (wpn is KatanaPejAiWeapon)
    {
      leftHandMarker = null;
      ExitMelee();
      EnterMeleeWeapon();
      var katana = (KatanaPejAiWeapon)wpn;
      leftHandMarker = katana.LeftHandGrip;
      animator.SetFloat("OneHandedWeapon", katana.IsOneHanded ? 1f : 0f);

      meleeWeaponIK.gameObject.SetActive(true);
      StartWeaponRotationAnim();

      // The type is 0 when the weapon is also a MeleeWeaponPejAiWeapon, and 1 otherwise.
      animator.SetFloat("MeleeWeaponType", wpn is MeleeWeaponPejAiWeapon ? 0f : 1f);

      return;
    }

    meleeWeaponIK.gameObject.SetActive(false);

    leftHandMarker = null;
    //IK
    leftHandMarker = weapon.transform.FindChildRecursive("LeftHandHandle");

    // A gun type not listed in the switch leaves the "Weapon" float and the pistol-layer flag at
    // their previous values.
    var wpnType = WeaponSocket.CheckWeaponType(wpn);

    //Animation
    switch (wpnType)
    {
      case WeaponType.Pistol:
        animator.SetFloat("Weapon", 0f);
        useGunfighPistolLayer = true;
        break;
      case WeaponType.Machinegun:
        animator.SetFloat("Weapon", 1f);
        useGunfighPistolLayer = false;
        break;
      case WeaponType.Shotgun:
        animator.SetFloat("Weapon", 2f);
        useGunfighPistolLayer = false;
        break;
    }


    ExitMelee();
    ExitMeleeWeapon();

    // The gun goes into the first socket whose WeaponType matches, together with the left-hand
    // handle found under the weapon.
    var socket = GetWeaponSocket(wpnType);
    socket.AttachWeapon(wpn, leftHandMarker);
    currentWeaponSocket = socket;
    StartWeaponRotationAnim();
  }

  /// <summary>
  /// Searches linearly, so when two sockets share a type the one earlier in WeaponSockets wins.
  /// Returns null when none match.
  /// </summary>
  public WeaponSocket GetWeaponSocket(WeaponType weaponType)
  {
    WeaponSocket socket = null;

    for (int i = 0; i < WeaponSockets.Count; i++)
    {
      var s = WeaponSockets[i];
      if (s.WeaponType == weaponType)
      {
        socket = s;
        break;
      }
    }

    return socket;
  }

  private void onKill()
  {
    Kill();
  }

  public void StopShooting()
  {
    animator.SetTrigger("StopShooting");
    mind.IsInPunchAnim = false;
  }

  /// <summary>
  /// Ending the grab here lets the hand IK fade out during the stun. The effects layer is raised
  /// and the aiming blend is dropped at once.
  /// </summary>
  private void onStun()
  {
    animator.SetTrigger("Stun");
    onGrabEnd(null);
    effectLayerWeightTarget = 1f;
    aimingBlend = 0f;
  }

  private void onStunEnd()
  {
    effectLayerWeightTarget = 0f;
  }

  private void onGrab(Transform target)
  {
    // A repeated grab of the same target is ignored, so the grab fade does not restart.
    if (RightHandGrab == target) return;
    RightHandGrab = target;
    // The look target follows the grabbed object until onGrabbingStopped restores LookAt.
    mind._lookAtTarget = target;
    StartGrabbing();
  }

  private void onGrabEnd(Transform target)
  {
    // Copying the last grab pose keeps the fading hand IK aimed where the target was instead of
    // snapping.
    if (RightHandGrabOld != null && RightHandGrab != null)
    {
      RightHandGrabOld.position = RightHandGrab.position;
      RightHandGrabOld.rotation = RightHandGrab.rotation;
    }
    StopGrabbing();
    RightHandGrab = null;
  }

  public void ForceAimTarget(Vector3 target)
  {
    currentAimTarget = target;
    oldAimTarget = target;
    desiredAimTarget = target;
    // All three aim fields get the same target, so nothing interpolates. The timer becomes 0.05
    // with the default frequency.
    updateDirectionTimer = updateDirectionFrequency * 5;
  }

  /// <summary>
  /// The first three calls only fill the buffer and return zero. After that each call returns the
  /// oldest sample and pushes the new one. Before that, if the middle sample's angle from up is
  /// above or below both neighbours, it is replaced by the average of the neighbours. For example,
  /// angles 10, 40 and 12 flatten a one-frame spike. The angle is unsigned, so mirrored left and
  /// right directions count as equal.
  /// </summary>
  public Vector2 GetCachedDirection(Vector2 direction)
  {
    Vector2 cachedDir = Vector2.zero;
    if (directionBufferLength != 3)
    {
      directionBuffer[directionBufferLength] = direction;
      directionBufferLength += 1;
    }
    else
    {
      var angle1 = Vector2.Angle(Vector2.up, directionBuffer[0].normalized);
      var angle2 = Vector2.Angle(Vector2.up, directionBuffer[1].normalized);
      var angle3 = Vector2.Angle(Vector2.up, directionBuffer[2].normalized);
      if (((angle1 < angle2) && ((angle3 < angle2))) || ((angle1 > angle2) && (angle3 > angle2)))
      {
        directionBuffer[1] = (directionBuffer[0] + directionBuffer[2]) / 2f;
      }

      cachedDir = directionBuffer[0];

      directionBuffer[0] = directionBuffer[1];
      directionBuffer[1] = directionBuffer[2];
      directionBuffer[2] = direction;

    }

    return cachedDir;
  }

  public void UpdateMovement(Vector2 direction, float normalizedSpeed, int movement)
  {
    animator.SetFloat("Speed", normalizedSpeed);
    animator.SetInteger("MovementState", movement);

    var resultAnimatorSpeed = 0f;
    // Only Walking and Running map speed through their curves. Any other state targets 0, so the
    // blended speed eases down to zero.
    switch (movement)
    {
      case (int)BriraroAiController.Movement.Walking:
        resultAnimatorSpeed = WalkSpeedToAnimSpeed.Evaluate(normalizedSpeed);
        break;
      case (int)BriraroAiController.Movement.Running:
        resultAnimatorSpeed = RunSpeedToAnimSpeed.Evaluate(normalizedSpeed);
        break;
    }


    // Components move linearly toward their targets. With the default 0.1 and a 0.02 s frame, each
    // component moves at most 0.002 per frame.
    var directionDt = directionInterpolationSpeed * Time.deltaTime;
    var speedAnimDt = speedInterpolationSpeed * Time.deltaTime;

    currentDirection.x = InterpolateToValue(currentDirection.x, directionDt, direction.x);
    currentDirection.y = InterpolateToValue(currentDirection.y, directionDt, direction.y);
    currentSpeed = InterpolateToValue(currentSpeed, speedAnimDt, resultAnimatorSpeed);

    // Melee and katana characters that are not IsBrick never blend backward movement.
    if (weapon is KatanaPejAiWeapon || weapon is MeleePejAiWeapon)
    {
      if (currentDirection.y < 0f && !mind.IsBrick)
      {
        currentDirection.y = 0f;
      }
    }

    // The blend-tree inputs are the direction scaled by the smoothed speed, so a standing
    // character sends (0, 0) whatever its direction.
    animator.SetFloat("AimMoveDirX", currentDirection.x * currentSpeed);
    animator.SetFloat("AimMoveDirY", currentDirection.y * currentSpeed);
  }

  /// <summary>
  /// Steps by diff toward the target and clamps so it never overshoots. For example, 0.5 toward
  /// 0.52 with diff 0.05 gives 0.52. Equal values return unchanged.
  /// </summary>
  protected float InterpolateToValue(float currentValue, float diff, float targetValue)
  {
    float influence = 1f;

    if (currentValue < targetValue)
    {
      currentValue = Mathf.Min(currentValue + diff * influence, targetValue);
    }
    else if (currentValue > targetValue)
    {
      currentValue = Mathf.Max(currentValue - diff * influence, targetValue);
    }
    return currentValue;
  }

  public PejAiAnimator()
  {
  }

  private void Update()
  {
    // When a kill is pending or the controller is gone, the character is torn down and nothing
    // else updates this frame.
    if (toKill || mind == null)
    {
      animator.enabled = false;
      DestroyImmediate(IKGrounder);
      DestroyImmediate(IKSolverX);
      Destroy(this);
      return;
    }

    // Catches a weapon the controller holds without a pickup event. The local pose is then snapped
    // and the base pose reset, so the rotation animation started by OnPickupWeapon has nothing
    // left to move.
    if (mind.weapon != null && weapon == null)
    {
      weapon = mind.weapon;
      this.OnPickupWeapon(weapon);
      weapon.transform.localRotation = weaponBaseRotation = Quaternion.identity;
      weapon.transform.localPosition = weaponBasePosition = Vector3.zero;
    }

    if (weapon != null)
    {
      animator.SetFloat("WeaponAlertness", weapon.GetWeaponAlertness());
    }

    // An exponential ease. At 60 fps about 20% of the remaining gap closes each frame.
    effectLayerWeightNow += (effectLayerWeightTarget - effectLayerWeightNow) * Time.deltaTime * 12f;

    // Adds the change in progress each frame, so the total added to mind.BodyRotation equals
    // -bodyRotationValue over bodyRotationTime. With 90 and 0.5 s, the value reaches 45 after 0.25
    // s, and 45 has been subtracted so far.
    if (useBodyRotation)
    {
      bodyRotationElapsedTime += Time.deltaTime;
      float value = 0f;
      if (bodyRotationElapsedTime < bodyRotationTime)
      {
        value = (bodyRotationElapsedTime / bodyRotationTime) * bodyRotationValue;
      }
      else
      {
        value = bodyRotationValue;
        useBodyRotation = false;
      }
      mind.BodyRotation += (prevBodyRotation - value);
      prevBodyRotation = value;
    }

    if (weapon != null)
    {
      UpdateWeaponRotationAnim();
      if (animator.layerCount > 1)
      {
        // Grabbing scales the tweened melee weight down, and this compounds over frames while
        // grabIKWeight is above zero.
        meleeLayerWeight *= 1f - grabIKWeight;
        gunFightLayerWeight = (1f - meleeLayerWeight) *
          (1f - meleeWeaponLayerWeight) * mind.weapon.GetWeaponAlertness();
        // The blend curve must be advanced before its State is read.
        GunfightLayerBlend.Update();
        if (GunfightLayerBlend.State == Utilities.AnimationCurveExState.Playing)
        {
          gunFightLayerWeight = GunfightLayerBlend.Value;
        }
        // Grab fades the gunfight layers twice as fast as the grab grows. A grab weight of 0.25
        // halves them, and 0.5 or more removes them.
        gunFightLayerWeight *= (1f - (grabIKWeight < 0.5f ? grabIKWeight * 2f : 1f));
        animator.SetLayerWeight((int)MechanimLayers.Effects, effectLayerWeightNow);
        // Exactly one of the two gunfight layers carries the weight and the other is forced to 0.
        if (!useGunfighPistolLayer)
        {
          animator.SetLayerWeight((int)MechanimLayers.Gunfight, gunFightLayerWeight);
          animator.SetLayerWeight((int)MechanimLayers.GunfightPistol, 0f);
        }
        else
        {
          animator.SetLayerWeight((int)MechanimLayers.GunfightPistol, gunFightLayerWeight);
          animator.SetLayerWeight((int)MechanimLayers.Gunfight, 0f);
        }
        animator.SetLayerWeight((int)MechanimLayers.Shooting, gunFightLayerWeight);
        animator.SetLayerWeight((int)MechanimLayers.Melee, meleeLayerWeight);
        animator.SetLayerWeight((int)MechanimLayers.MeleeWeapon, meleeWeaponLayerWeight);
      }

      // IK shooting anim
      if (weapon.ShootHappened)
      {
        // The flag is consumed here, so each shot is handled once.
        weapon.ShootHappened = false;

        // Only shotguns, katanas or the melee state start the aim-IK curve and the Shoot trigger,
        // and only while the grab weight is near zero.
        if (weapon is ShotGunPejAiWeapon || weapon is KatanaPejAiWeapon || animator.GetBool("IsMelee"))
        {
          if (grabIKWeight < 0.01f)
          {
            animAimIKWeight = true;
            animAimIKWeightElapsedTime = 0f;
            animator.SetTrigger("Shoot");
          }
        }
      }

      if (animAimIKWeight && currentWeaponSocket != null && !animator.GetBool("IsMelee"))
      {
        // Once 0.25 s has passed, the weight is pinned at 1 and the curve stops.
        if (animAimIKWeightElapsedTime >= animAimIKWeightTotalTime)
        {
          currentWeaponSocket.AimIK.GetIKSolver().SetIKPositionWeight(1f);
          animAimIKWeight = false;
        }
        else
        {
          currentWeaponSocket.AimIK.GetIKSolver().SetIKPositionWeight(ShootAimIKWeight.Evaluate(animAimIKWeightElapsedTime / animAimIKWeightTotalTime));
        }
        animAimIKWeightElapsedTime += Time.deltaTime;
      }
    }
  }

  public void KillDirectional(Vector3 force)
  {
    // Any non-zero direction becomes a force of magnitude 1000. It is applied to the head's first
    // rigidbody for 0.5 s after Kill has made the limbs physical.
    force = force.normalized * 1000f;
    Kill();
    var force_ = GetComponent<BodyMeshCutter>().GetBodyPart(BodyMeshCutter.BodyPart.Head)
        .RigidBodies[0].gameObject.AddComponent<ConstantForce>();
    force_.force = force;
    Destroy(force_, 0.5f);
  }

  public void Kill(float killTime = 5f)
  {
    // The IK teardown and weapon-IK zeroing run on every call. Everything after the toKill check
    // runs only on the first call.
    if (IKSolverX != null)
    {
      IKSolverX.GetIKSolver().IKPositionWeight = 0f;
      IKSolverX.solver.leftHandEffector.positionWeight = 0f;
      IKSolverX.solver.leftHandEffector.rotationWeight = 0f;
      IKSolverX.solver.rightHandEffector.positionWeight = 0f;
      IKSolverX.solver.rightHandEffector.rotationWeight = 0f;
      IKSolverX.enabled = false;
      Destroy(IKSolverX);
    }

    if (IKGrounder != null)
    {
      IKGrounder.enabled = false;
      Destroy(IKGrounder);
    }

    var pejAiBody = GetComponent<PejAiBody>();

    if (pejAiBody != null)
    {
      pejAiBody.beingKilled = true;
    }

    if (meleeWeaponIK != null)
    {
      meleeWeaponIK.GetIKSolver().IKPositionWeight = meleeWeaponLayerWeight = 0f;
    }

    if (toKill) return;

    var rbs = GetComponent<PejAiBody>().LimbRigidbodies;
    for (int i = 0; i < rbs.Count; i++)
    {
      // Non-kinematic limb rigidbodies make the body a ragdoll once the animator is disabled
      // below.
      rbs[i].isKinematic = false;
    }

    ChangeLayerToDead();

    var cols = GetComponent<PejAiBody>().LimbColliders;
    for (int i = 0; i < cols.Count; i++)
    {
      var ragdollPart = cols[i].GetComponent<BriraroAiBodyPart>();
      if (ragdollPart && ragdollPart.AttachGlassBreaker)
      {
        cols[i].gameObject.AddComponent<GlassBreaker>();
      }
    }

    toKill = true;

    animator.enabled = false;
    if (currentWeaponSocket)
    {
      currentWeaponSocket.OnKill();
    }
    if (LookAtIK != null)
    {
      LookAtIK.OnKill();
    }
    // The object is destroyed killTime seconds later, 5 s by default.
    Destroy(gameObject, killTime);
  }

  /// <summary>
  /// Runs after the animator, so the spine twist and IK here overwrite the animated pose.
  /// </summary>
  private void LateUpdate()
  {

    // IsAiming is consumed here, so a caller must raise it every frame to keep aiming. From zero,
    // the blend reaches 1 after one second.
    if (mind.IsAiming)
    {
      aimingBlend = Mathf.Clamp(aimingBlend + aimingBlendSpeed * Time.deltaTime, 0f, 1f);
      mind.IsAiming = false;
    }
    else
    {
      aimingBlend = Mathf.Clamp(aimingBlend - aimingBlendSpeed * Time.deltaTime, 0f, 1f);
    }

    // The blend is multiplied by the gunfight weight each frame, so a zero weight zeroes it
    // immediately.
    aimingBlend *= gunFightLayerWeight;

    if (currentWeaponSocket != null)
    {
      currentWeaponSocket.IKWeight = GunfightLayerToAimIK.Evaluate(gunFightLayerWeight);

      if (currentWeaponSocket.LeftHandIK != null && animator.GetBool("IsMelee"))
      {
        currentWeaponSocket.LeftHandIK.GetIKSolver().SetIKPositionWeight(1f);
      }
    }

    if (!toKill)
    {
      UpdateBodyRotation();
    }

    if (Poser != null)
    {
      Poser.UpdateBones();
    }

    // Chibi halves the root scale and doubles the head. BigHead only doubles the head.
    if (GameplayModifiers.CURRENT.Chibi)
    {
      transform.FindChildRecursive("root").localScale = Vector3.one * 0.5f;
      Head.localScale = Vector3.one * 2f;
    }

    if (GameplayModifiers.CURRENT.BigHead)
    {
      Head.localScale = Vector3.one * 2f;
    }

    /// set turn trigger
    var currentRotation = mind.GetBodyRotation() * Vector3.forward;
    // The target direction is flattened to the horizontal plane. aimBodyAngle is the signed angle
    // between the body's forward and that direction, with the sign taken from the cross product's
    // y.
    var toTarget = mind.animationAimTarget.position - transform.position;
    toTarget.y = 0f;
    toTarget.Normalize();
    aimBodyAngle = Vector3.Angle(currentRotation.normalized, toTarget.normalized)
      * Mathf.Sign(Vector3.Cross(toTarget.normalized, currentRotation.normalized).y);
    // Turn bools hold for one frame. They are set only while Standing and only after TurnLeft or
    // TurnRight has been called. Right wins when both were called.
    animator.SetBool("TurnLeft", false);
    animator.SetBool("TurnRight", false);
    if (mind.MovementType == BriraroAiController.Movement.Standing)
    {
      if (turnRight)
      {
        animator.SetBool("TurnRight", true);
      }
      else if (turnLeft)
      {
        animator.SetBool("TurnLeft", true);
      }
    }
    turnRight = false;
    turnLeft = false;
    // Twists the spine by the body-to-target angle scaled by the gunfight weight, so at full
    // weight the upper body faces the target.
    Spine.RotateAround(Spine.transform.position, Vector3.up, -aimBodyAngle * gunFightLayerWeight);

    if (LookAtIK != null)
    {
      LookAtIK.UpdateIK();
    }

    // The grab weight is computed before the full-body solve, which must finish before the socket
    // IK refines the hands.
    UpdateGrabbing();
    UpdateFinalIK();
    if (currentWeaponSocket != null)
    {
      currentWeaponSocket.UpdateIK();
    }
    // This fires on every frame the hand stays in range, not once.
    if (grabIKWeight > 0f && mind.gunToPickup != null && OnWeaponPickedEvent != null
      && Vector3.Distance(IKSolverX.solver.rightHandEffector.bone.position,
        mind.gunToPickup.transform.position) < 0.1f)
    {
      OnWeaponPickedEvent();
    }

    if (weapon != null && weapon is GunPejAiWeapon)
    {
      (weapon as GunPejAiWeapon).UpdateDeferredBulletSpawn();
    }

    // IK for melee/katana weapons
    meleeWeaponIK.GetIKSolver().IKPositionWeight = meleeWeaponLayerWeight;
    // The melee-weapon IK runs only when some weight is active and a left-hand marker exists.
    // DoUpdate is switched on just around the explicit solve.
    if (meleeWeaponLayerWeight > 0f || gunFightLayerWeight > 0f)
    {
      if (leftHandMarker != null)
      {

        meleeWeaponIK.GetIKSolver().IKPosition = leftHandMarker.position;
        meleeWeaponIK.GetIKSolver().DoUpdate = true;
        meleeWeaponIK.GetIKSolver().Update();
        meleeWeaponIK.GetIKSolver().DoUpdate = false;
      }
    }
  }

  bool turnLeft;

  public void TurnLeft()
  {
    turnLeft = true;
  }

  bool turnRight;

  public void TurnRight()
  {
    turnRight = true;
  }

  /// <summary>
  /// Snaps the layer weights to the final pose for the held weapon type, then runs Update twice and
  /// LateUpdate once so the pose applies without waiting for frames. The gun branch needs a current
  /// socket.
  /// </summary>
  public void SetWeaponPose()
  {
    if (weapon != null)
    {
      if (weapon is GunPejAiWeapon)
      {
        if (currentWeaponSocket != null)
        {
          meleeLayerWeight = 0f;
          grabIKWeight = 0f;
          meleeWeaponLayerWeight = 0f;
          gunFightLayerWeight = 0f;
          GunfightLayerBlend.Stop();
          currentWeaponSocket.IKWeight = 1f;
        }
      }
      else if (weapon is KatanaPejAiWeapon)
      {
        meleeLayerWeight = 0f;
        grabIKWeight = 0f;
        meleeWeaponLayerWeight = 1f;
        GunfightLayerBlend.Stop();
        gunFightLayerWeight = 0f;
        updateDirectionTimer = 0f;
      }
      else
      {
        meleeLayerWeight = 1f;
        grabIKWeight = 0f;
        meleeWeaponLayerWeight = 0f;
        GunfightLayerBlend.Stop();
        gunFightLayerWeight = 0f;
        updateDirectionTimer = 0f;
      }

      updateDirectionTimer = 0f;
      Update();
      updateDirectionTimer = 0f;
      Update();
      LateUpdate();
    }
  }

  /// <summary>
  /// Places this transform exactly at the controller's body pose. Kill stops this by setting
  /// toKill.
  /// </summary>
  private void UpdateBodyRotation()
  {
    if (mind != null)
    {
      transform.position = mind.GetBodyPosition();
      transform.rotation = mind.GetBodyRotation();
    }
  }

  /// <summary>
  /// Only objects on the Enemies layer move to DeadEnemies, and the others keep their layers. The
  /// body material then switches to its dead version.
  /// </summary>
  private void ChangeLayerToDead()
  {
    int oldLayer = LayerMask.NameToLayer("Enemies");
    int newLayer = LayerMask.NameToLayer("DeadEnemies");

    gameObject.layer = newLayer;

    for (int i = 0; i < transform.GetComponentsInChildren<Transform>().Length; i++)
    {
      Transform child = transform.GetComponentsInChildren<Transform>()[i];

      if (child.gameObject.layer == oldLayer)
      {
        child.gameObject.layer = newLayer;
      }
    }
    gameObject.GetComponent<PejAiBody>().SetMaterialToDead();
  }

  /// <summary>
  /// RightHandGrabOld follows the grab target while one exists and otherwise keeps the last pose.
  /// The full-body solver is stepped manually only while the grab weight is above zero.
  /// </summary>
  private void UpdateFinalIK()
  {
    if (RightHandGrab != null)
    {
      RightHandGrabOld.position = RightHandGrab.position;
      RightHandGrabOld.rotation = RightHandGrab.rotation;
    }

    if (grabIKWeight > 0f)
    {
      // The effector target is cleared so the position assigned below is what the solver uses.
      IKSolverX.solver.rightHandEffector.target = null;

      IKSolverX.solver.rightHandEffector.position = RightHandGrabOld.position;
      IKSolverX.solver.rightHandEffector.positionWeight = grabIKWeight;

      IKSolverX.solver.DoUpdate = true;
      IKSolverX.solver.Update();
    }

    IKSolverX.solver.DoUpdate = false;
  }

  /// <summary>
  /// Starting from the current weight lets a grab that interrupts a fade-out continue smoothly.
  /// </summary>
  public void StartGrabbing()
  {
    grabIKWeightOld = grabIKWeight;
    grabIKWeightDesired = 1f;
    grabTimeElapsed = 0f;
  }

  private void StartWeaponRotationAnim()
  {
    // Melee weapons are already parented with a zero local pose, so no animation is needed.
    if (weapon is MeleePejAiWeapon) return;

    weaponRotationAnim = true;
    weaponRotationElapsedTime = 0f;
    weaponBaseRotation = weapon.transform.localRotation;
    weaponBasePosition = weapon.transform.localPosition;
  }

  /// <summary>
  /// Lerps from the captured local pose to the socket origin over weaponRotationTime, 1 s by
  /// default, then snaps there and stops.
  /// </summary>
  private void UpdateWeaponRotationAnim()
  {
    if (weaponRotationAnim)
    {
      weaponRotationElapsedTime += Time.deltaTime;
      if (weaponRotationElapsedTime < weaponRotationTime)
      {
        weapon.transform.localRotation = Quaternion.Lerp(weaponBaseRotation,
          Quaternion.identity, weaponRotationElapsedTime / weaponRotationTime);
        weapon.transform.localPosition = Vector3.Lerp(weaponBasePosition, Vector3.zero,
          weaponRotationElapsedTime / weaponRotationTime);
      }
      else
      {
        weapon.transform.localRotation = Quaternion.identity;
        weapon.transform.localPosition = Vector3.zero;
        weaponRotationAnim = false;
      }
    }
  }

  public void StopGrabbing()
  {
    grabIKWeightOld = grabIKWeight;
    grabIKWeightDesired = 0f;
    grabTimeElapsed = 0f;
    onGrabbingStopped();
  }

  public void UpdateGrabbing()
  {
    // Mathf.Lerp clamps t, so the weight holds at the desired value once 0.2 s have passed.
    grabIKWeight = Mathf.Lerp(grabIKWeightOld, grabIKWeightDesired,
      grabTimeElapsed / grabLength);
    grabTimeElapsed += Time.deltaTime;

    // Update melee layerweights during grabbing
    if (grabIKWeightOld != 0f && grabIKWeightDesired == 0f && weapon is MeleePejAiWeapon)
    {
      meleeLayerWeight = 1f - grabIKWeight;
    }
  }

  #region Melee

  private Holoville.HOTween.Tweener meleeTweener;

  private Holoville.HOTween.Tweener meleeWeaponTweener;

  /// <summary>
  /// The previous tween is killed first so two tweens never fight over the weight. The weight moves
  /// linearly to 1 over 0.1 s, driven by HOTween's Update loop.
  /// </summary>
  public void EnterMelee()
  {
    animator.SetBool("IsMelee", true);

    if (meleeTweener != null) meleeTweener.Kill();

    meleeTweener = HOTween.To(this, 0.1f,
      new Holoville.HOTween.TweenParms().
      Prop("meleeLayerWeight", 1f).
      Ease(Holoville.HOTween.EaseType.Linear).
      UpdateType(Holoville.HOTween.UpdateType.Update));
  }

  public void ExitMelee()
  {
    animator.SetBool("IsMelee", false);

    if (meleeTweener != null) meleeTweener.Kill();

    meleeTweener = HOTween.To(this, 0.1f,
      new Holoville.HOTween.TweenParms().
      Prop("meleeLayerWeight", 0f).
      UpdateType(Holoville.HOTween.UpdateType.Update).
      Ease(Holoville.HOTween.EaseType.Linear));
  }

  public void EnterMeleeWeapon()
  {
    if (meleeWeaponTweener != null) meleeWeaponTweener.Kill();

    meleeWeaponTweener = HOTween.To(this, 0.1f,
      new Holoville.HOTween.TweenParms().
      Prop("meleeWeaponLayerWeight", 1f).
      Ease(Holoville.HOTween.EaseType.Linear).
      UpdateType(Holoville.HOTween.UpdateType.Update));
  }

  public void ExitMeleeWeapon()
  {
    if (meleeWeaponTweener != null) meleeWeaponTweener.Kill();

    meleeWeaponTweener = HOTween.To(this, 0.1f,
      new Holoville.HOTween.TweenParms().
      Prop("meleeWeaponLayerWeight", 0f).
      UpdateType(Holoville.HOTween.UpdateType.Update).
      Ease(Holoville.HOTween.EaseType.Linear));
  }

  public bool MeleeWeaponDamage { get; private set; }

  public void MeleeWeaponDamageStart()
  {
    MeleeWeaponDamage = true;
  }

  public void MeleeWeaponDamageEnd()
  {
    MeleeWeaponDamage = false;
  }

  public bool MeleeDamage { get; private set; }

  public void MeleeDamageStart()
  {
    MeleeDamage = true;
  }

  public void MeleeDamageEnd()
  {
    MeleeDamage = false;
  }

  #endregion

  /// <summary>
  /// Points the controller's look target back at the default LookAt transform.
  /// </summary>
  private void onGrabbingStopped()
  {
    mind._lookAtTarget = LookAt;
  }

  #region Body rotation

  protected bool useBodyRotation;

  protected float bodyRotationElapsedTime;

  protected float bodyRotationValue;

  /// <summary>
  /// A value of -90 makes Update add 90 to mind.BodyRotation over bodyRotationTime.
  /// </summary>
  public void StartBodyRotationRight()
  {
    bodyRotationValue = -90f;
    StartBodyRotation();
  }

  public void StartBodyRotationLeft()
  {
    bodyRotationValue = 90f;
    StartBodyRotation();
  }

  /// <summary>
  /// Resets progress only. The angle comes from bodyRotationValue, which the caller sets first.
  /// </summary>
  public void StartBodyRotation()
  {
    useBodyRotation = true;
    prevBodyRotation = 0f;
    bodyRotationElapsedTime = 0f;
  }

  public void StopBodyRotation()
  {
    useBodyRotation = false;
  }

  #endregion

  /// <summary>
  /// Rotates v counterclockwise by a, in degrees unless bUseRadians is set. For example, (1, 0)
  /// rotated by 90 gives about (0, 1).
  /// </summary>
  public static Vector2 RotateBy(Vector2 v, float a, bool bUseRadians = false)
  {
    if (!bUseRadians)
    {
      a *= Mathf.Deg2Rad;
    }
    double ca = System.Math.Cos(a);
    double sa = System.Math.Sin(a);
    return new Vector2((float)(v.x * ca - v.y * sa), (float)(v.x * sa + v.y * ca));
  }

  public void Reset()
  {
    // Unity also calls Reset in the editor when a component is reset, and this check skips that
    // case.
    if (Application.isPlaying)
    {
      LookAtIK.ForceInstantLook();
      if (currentWeaponSocket != null)
      {
        currentWeaponSocket.IKWeight = 0f;
        currentWeaponSocket.enabled = false;
      }

      currentDirection = Vector2.up;
      currentSpeed = 0f;
      animator.SetFloat("AimMoveDirX", 0f);
      animator.SetFloat("AimMoveDirY", 0f);
      animator.SetInteger("MovementState", (int)BriraroAiController.Movement.Standing);
    }
  }

  /// <summary>
  /// Returns null when the held weapon is not a GunPejAiWeapon.
  /// </summary>
  public Transform GetMuzzleTransform()
  {
    var gun = weapon as GunPejAiWeapon;
    return gun != null ? gun.bulletSpawnPoint : null;
  }

  public enum LODLevel
  {
    High = 0,
    Medium = 1,
    Low = 2,
  }

  /// <summary>
  /// These values are the animator's layer indices and must match the layer order in the animator
  /// controller.
  /// </summary>
  public enum MechanimLayers
  {
    Base = 0,
    Gunfight = 1,
    GunfightPistol = 2,
    Shooting = 3,
    Melee = 4,
    Effects = 5,
    MeleeWeapon = 6,
    FullBodyOverride = 7
  }

  /// <summary>
  /// Holds a permutation of 0..amount-1 and walks it cyclically, writing each value to a float
  /// animator parameter.
  /// </summary>
  public class AnimationVariants
  {
    /// <summary>
    /// Variants are randomizable
    /// </summary>
    private int[] variants;

    /// <summary>
    /// Global variant values index
    /// </summary>
    private int currentVariantIndex;

    /// <summary>
    /// A one-shot value set by SetNextVariantAs. It is used once and does not advance the cycle.
    /// </summary>
    private int nextVariantOverride;

    private bool overrideNextVariant;

    public string ParameterName { get; private set; }

    /// <summary>
    /// Copies only the overlapping prefix of the two tables and leaves the rest unchanged.
    /// </summary>
    public void Copy(AnimationVariants animationVariants)
    {
      for (int i = 0; i < variants.Length && i < animationVariants.variants.Length; i++)
      {
        variants[i] = animationVariants.variants[i];
      }
    }

    public AnimationVariants(string animatorParameter, int amount)
    {
      variants = new int[amount];
      for (int i = 0; i < variants.Length; i++)
      {
        variants[i] = i;
      }
      currentVariantIndex = 0;

      ParameterName = animatorParameter;
    }

    /// <summary>
    /// Seeds from the level name's hash, so a level reshuffles the same way every time. This also
    /// reseeds Unity's global generator for every later UnityEngine.Random call. The loop builds
    /// the permutation by drawing entries from a shrinking list of the remaining values.
    /// </summary>
    public void Randomize()
    {
      UnityEngine.Random.seed = Application.loadedLevelName.GetHashCode();
      var remaningVariants = variants.ToList();
      for (int i = 0; i < variants.Length; i++)
      {
        int j = UnityEngine.Random.Range(0, remaningVariants.Count() - 1);
        variants[i] = remaningVariants[j];
        remaningVariants.RemoveAt(j);
      }
    }

    public void SetNextVariant(Animator animator)
    {
      if (overrideNextVariant)
      {
        animator.SetFloat(ParameterName, nextVariantOverride);
        overrideNextVariant = false;
      }
      else
      {
        animator.SetFloat(ParameterName, variants[currentVariantIndex]);
        // The index wraps with the modulo, so with four variants the values repeat every four
        // calls.
        currentVariantIndex = (currentVariantIndex + 1) % variants.Length;
      }
    }

    public void SetNextVariantAs(int variant)
    {
      overrideNextVariant = true;
      nextVariantOverride = variant;
    }
  }
}
