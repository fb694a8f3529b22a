/*
 * Base behaviour for a held weapon that moves through the states None, Drawing, Ready and Thrown.
 * Pickup sets Drawing and starts a draw tween, and the tween switches the state to Ready once it
 * is 5% complete. Attack and the isWeaponReady and isThrowReady checks share lastAttackTime,
 * attackDelay and the real-time pickup stamp. Each frame, Update refreshes the crosshair state,
 * plays the camera recoil curve started by Recoil, and enlarges the mesh bounds. Throw spawns a
 * physics copy of the throwaway model in front of the camera, then destroys this weapon and
 * removes it from the hand.
 */
using UnityEngine;
using Holoville.HOTween;
using System.Collections.Generic;
using System;
using System.Linq;

public class Weapon : MonoBehaviour
{
    public enum WeaponState { None, Drawing, Ready, Thrown }

    [Header("Weapon")]
    public WeaponState state = WeaponState.None;
    public GameObject throwawayModel = null;
    public Vector3 desiredHandPosition = new Vector3(-50.9f, -52.2f, -180f);
    public float desiredLookAtFocusDistance = 7.5f;
    protected Tweener weaponDrawTweener;
    protected Tweener weaponLaunchTweener;
    protected float pickupDuration = 0.4f;
    public float attackDelay = 0.5f;
    /// <summary>
    /// A value far in the past makes the weapon count as ready as soon as it is drawn. Start pushes
    /// it back even further.
    /// </summary>
    protected float lastAttackTime = -1999f;
    /// <summary>
    /// Works like attackDelay, but is read by isThrowReady to decide how soon after an attack a
    /// throw is allowed.
    /// </summary>
    public float canThrowDelay = 0;
    public bool requiresReclick = true;
    public Vector3 throwawayPickupRotation = Vector3.zero;
    public Vector2 attackTimeShiftDurationAmount = new Vector2(0.1f, 0.1f);
    protected float throwAwaySpawnDistance = 0.3f;
    protected InstantTimeShifter attackTimeShifter = null;
     
    [SerializeField]
    protected AudioClip SFXAttack;
    [SerializeField]
    protected AudioClip SFXNoAmmo;
    [SerializeField]
    protected AudioClip SFXPickup;
	[SerializeField]
	protected AudioClip SFXPickupUnscaled;
	[SerializeField]
	protected AudioClip SFXThrow;
	[SerializeField]
	protected AudioClip SFXReadyToShoot;

	protected List<UnityEngine.Animator> AnimationControllers= new List<UnityEngine.Animator>();

    public Transform throwAwaySpawnTransform;

    protected Transform Container = null;
    protected Vector3 defaultContainerPosition;
    protected Quaternion defaultContainerRotation;

    /// <summary>
    /// Taken from realtimeSinceStartup, so the 0.4-second pickup guard is measured in real time and
    /// ignores time scaling.
    /// </summary>
    protected float PickupRealTime=0;

    List<MeshFilter> weaponRenderers = new List<MeshFilter>();

    public float RecoilHorizontalMax = 0;

    Transform camTransform;
    
    public Vector3 CustomAngularVelocity = Vector3.zero;
    public bool UseCustomAngularVelocity = false;

    public Vector3 CustomThrowRotationAxis = Vector3.zero;
    public bool UseCustomThrowRotation = false;
    
    public AnimationCurve RecoilForce = new AnimationCurve();
    public float RecoilForceScale = 1f;
    public float RecoilTimeScale = 1f;

    public Func<bool> AdditionalShootingCheck = null;

    protected List<Tweener> animationTweens = new List<Tweener>();

    bool recoilAnim = false;
    float recoilAnimElapsedTime;
    float recoilForcePrevValue;
    float recoilHorizontal;

    /// <summary>
    /// Applied to the draw tween once it passes 5%. The value is 1 by default, 5 after an attack
    /// and 5555 for an instant draw.
    /// </summary>
    protected float weaponDrawTimescale = 1;


    protected virtual void Awake()
    {
        state = WeaponState.None;
        // UziGun sets this shifter's CurrentTimeModifier while a burst runs.
        attackTimeShifter = TimeControl.GetNewInstantTimeShifter();
		AnimationControllers = new List<UnityEngine.Animator> ();

        SetupContainer();
       

		// Collected once here. Update overwrites the bounds of these shared meshes every frame.
		weaponRenderers = GetComponentsInChildren<MeshFilter> ().ToList();
    }
    
	
	protected void SetupContainer() {
		// The default pose is captured only when a child named Container exists. Otherwise the
		// defaults stay at zero.
		Container = transform.Find("Container");
		if (Container != null)
		{
			defaultContainerPosition = Container.position;
			defaultContainerRotation = Container.rotation;
		}
	}

    protected virtual void Start()
    {
        lastAttackTime = -19999;
    }

    protected virtual void Update()
    {

        if (camTransform == null)
            camTransform = CameraManager.Instance.StandardCameraTransform;

        UpdateTweensTimescale();

        
        // Readiness is pushed to the crosshair every frame, so it reflects both the draw state and
        // the attack cooldown.
        if (isWeaponReady()) {
            Crosshair2D.Instance.SetReady(true);
        } else {
            Crosshair2D.Instance.SetReady(false);
        }
		
		// recorder move camera recoil
		if (recoilAnim)
		{
			// The curve's duration is the time of its last key. Recoil only starts when there are
			// at least two keys, so that index is valid.
			recoilAnimElapsedTime += Time.deltaTime * RecoilTimeScale;

			float recoilAnimDuration = RecoilForce[RecoilForce.length - 1].time;
			if (recoilAnimElapsedTime <= recoilAnimDuration)
			{
				float recoilValue = RecoilForce.Evaluate(recoilAnimElapsedTime);
				// Only the change since the last frame is applied. The total camera rotation
				// therefore follows the curve, which means a curve going 0 to 1 and back to 0
				// returns the camera to where it started.
				float step = recoilValue - recoilForcePrevValue;

				CameraLook.instance.rotationY += step * RecoilForceScale;

				if (recoilHorizontal != 0)
				{
					CameraLook.instance.pivotX.Rotate(0, step * recoilHorizontal, 0);
				}

				recoilForcePrevValue = recoilValue;
			}
			else
			{
				recoilAnim = false;
			}
		}

        //bad and wasteful (per frame) but the only I can think of to fix culling problems with a 3rd person 2D weapon
        float xdist = 20;
        
        // This is a 500-unit cube centred 20 units ahead of the camera. Because it is written to
        // sharedMesh, every user of those meshes gets the same bounds.
        var bigWhiteBoundsBox = new Bounds(camTransform.position + camTransform.forward * xdist, Vector3.one * 500);

        for (int i = 0; i < weaponRenderers.Count; i++)
        {
			weaponRenderers[i].sharedMesh.bounds = bigWhiteBoundsBox;
        }
        
    }

	public void RegisterAnimationController(UnityEngine.Animator animator) {
		this.AnimationControllers.Add (animator);
	}

	public void LaunchAnimationTrigger(string trigger) {
		for (int i = 0; i < AnimationControllers.Count; i++)
		{
			AnimationControllers[i].SetTrigger(trigger);
		}
	}

	public void CancelStandardAnimations() {
		for (int i = 0; i < AnimationControllers.Count; i++)
		{
			AnimationControllers[i].StopPlayback();
		}
	}

	public void SetStandardAnimationsEnabled(bool v) {
		for (int i = 0; i < AnimationControllers.Count; i++)
		{
			AnimationControllers[i].enabled = v;
		}
	}

    protected void SolidifyRigidbodies(float range = 1f)
    {
        // The search radius is 1.5 times range. Only colliders that carry both a Bullet and a
        // Rigidbody have the body's position snapped to its transform.
        var colliders = Physics.OverlapSphere(transform.position, range * 1.5f);
        for (int i = 0; i < colliders.Length; i++)
        {
            if (colliders[i].gameObject.GetComponent<Bullet>() != null)
                if (colliders[i].GetComponent<Rigidbody>() != null)
                    colliders[i].GetComponent<Rigidbody>().position = colliders[i].transform.position;
        }
    }

    public virtual void Pickup(GunPickup pickup, bool silent = false)
    {
        PickupRealTime = Time.realtimeSinceStartup;
        state = WeaponState.Drawing;
        requiresReclick = true;
        LaunchDrawingAnimation(Vector3.zero, Quaternion.identity);
        if (!silent)
        {
            GlowHitter.HitHard();
            // Sound is chosen in order: the pickup's unscaled clip at half volume on the unscaled
            // mixer, then the pickup's own clip, then this weapon's SFXPickup.
            if (pickup != null && pickup.SFXPickupUnscaled != null)
            {
                AudioManager.Instance.PlayClip(pickup.SFXPickupUnscaled, null, 0.5f, AudioManager.Instance.mixerSfxUnscaledEnvironment, 128, false, false);
            }
            else if (pickup != null && pickup.SFXPickup != null)
            {
                AudioManager.Instance.PlayClip(pickup.SFXPickup, null, 1, AudioManager.Instance.mixerSfxEnvironment, 128, false, false);
            }
            else
            {
                AudioManager.Instance.PlayClip(SFXPickup, null, 1, AudioManager.Instance.mixerSfxEnvironment, 128, false, false);
            }
        }
    }

    public virtual void Throw()
    {
        // This guard makes repeated calls harmless once the weapon is thrown, because the state is
        // set to Thrown before the throwaway is spawned.
        if (state != WeaponState.Thrown)
        {

            if (throwawayModel != null)
            {
                var gunPickup = throwawayModel.GetComponent<GunPickup>();
                if (gunPickup != null && gunPickup.SFXThrow != null)
                {
                    AudioManager.Instance.PlayClip(gunPickup.SFXThrow, null, 1, AudioManager.Instance.mixerSfxEnvironment, 128, false, false);
                }
                else
                {
                    AudioManager.Instance.PlayClip(SFXThrow, null, 1, AudioManager.Instance.mixerSfxEnvironment, 128, false, false);
                }
            }
            else
            {
                AudioManager.Instance.PlayClip(SFXThrow, null, 1, AudioManager.Instance.mixerSfxEnvironment, 128, false, false);
            }
            state = WeaponState.Thrown;
            SpawnThrowAway();
            TimeControl.GetNewSimplifiedTimeShifter(0.05f, 0.5f);
            PlayerActions.ShakeGlowReaction();
            TutorialManager.CURRENT.SetPlayerKnowledge("weaponthrow", true);
        }
    }

    public virtual void ThrowForced()
    {
        Throw();
    }

    public virtual void ThrowNoAmmo()
    {
        if (state == WeaponState.Thrown)
            return;
        // Expects a PlayerActions component on this object or a parent. A press held from the
        // previous frame suppresses the empty-magazine throw.
        if(gameObject.GetComponentInParent<PlayerActions>().lastFrameAttackWasPressed)
            return;
        
        AnalProbe.ActionListBuilder.Append("A");
        
        Throw();
    }

    public virtual GameObject GetThrowawayGameObject()
    {
        if (throwawayModel != null)
        {
            // Returns a fresh instance each call. When there is no model, SpawnThrowAway stops
            // before the weapon is destroyed.
            return Instantiate(throwawayModel);
        }
        return null;
    }

    public virtual void SpawnThrowAway()
    {
        Transform cameraTransform = CameraManager.Instance.StandardCameraTransform;
        throwAwaySpawnTransform = cameraTransform;
        var offset = cameraTransform.forward;

        var obj = GetThrowawayGameObject();
        if (obj == null)
            return;
        obj.transform.SetParent(Folders.Pickups);
        obj.GetComponent<GunPickup>().EnableColliders(); // For barrels not to be forced-exploded by shrapnel.
        // Destroy takes effect at the end of the frame, so the rest of this method still runs on
        // the spawned copy.
        this.gameObject.SetActive(false);
        this.gameObject.ReleaseRecorders();
        Destroy(gameObject);
        HandManager.THIS.RemoveWeapon(true);
        var modelMeshRender = obj.GetComponentInChildren<MeshRenderer>();

        obj.transform.position = cameraTransform.position + offset * throwAwaySpawnDistance;
        // Pushes the copy forward in 0.1 steps until its bounds contain neither point 0.05 nor
        // point 0.1 ahead of the camera. For example, a start of 0.3 becomes 0.4, then 0.5, and so
        // on.
        while (modelMeshRender.bounds.Contains(CameraManager.Instance.StandardCameraTransform.position + CameraManager.Instance.StandardCameraTransform.forward * 0.1f)
         || modelMeshRender.bounds.Contains(CameraManager.Instance.StandardCameraTransform.position + CameraManager.Instance.StandardCameraTransform.forward * 0.05f))
        {
            throwAwaySpawnDistance += 0.1f;
            obj.transform.position = cameraTransform.position + offset * throwAwaySpawnDistance;
        }

        // Aims at a point 10 units along the camera's view, with the direction tilted slightly
        // upward by 0.05.
        var dir = GetTargetPoint(10) - obj.transform.position;
        dir = dir.normalized + new Vector3(0, 0.05f, 0);

        var body = obj.GetComponent<Rigidbody>();
        if (body == null)
        {
            body = obj.AddComponent<Rigidbody>();
        }
        body.isKinematic = false;
        
        // Multiplying by mass makes the impulse add about 14 units of speed whatever the model
        // weighs.
        body.AddForce(dir * 14 * obj.GetComponent<Rigidbody>().mass, ForceMode.Impulse);
        body.velocity = cameraTransform.forward.normalized * 28f;
        if (!UseCustomThrowRotation)
        {
            obj.transform.RotateAround(obj.transform.position, UnityEngine.Random.onUnitSphere * 0.1f, UnityEngine.Random.Range(0, 360));
        }
        else
        {
            Vector3 wpRot = obj.transform.localToWorldMatrix * (Vector4)CustomThrowRotationAxis;
            obj.transform.rotation = Quaternion.LookRotation(wpRot);
        }

        obj.transform.rotation = Quaternion.LookRotation(cameraTransform.forward);

        if (!UseCustomAngularVelocity)
        {
            // Random.rotation times (10, 1, 1) gives a spin of magnitude about 10.05, and the
            // limit of 10 caps it.
            body.angularVelocity = UnityEngine.Random.rotation * new Vector3(10f, 1f, 1f);

            body.maxAngularVelocity = 10;
        }
        else
        {
            
            // The custom axis is taken in the object's local space. The limit is set to its own
            // magnitude so the spin is not clamped.
            body.angularVelocity = body.transform.localToWorldMatrix * (Vector4)CustomAngularVelocity;
            body.maxAngularVelocity = CustomAngularVelocity.magnitude;
        }


        body.drag = 0.5f;
        body.angularDrag = 0.1f;
        // Every LanridorThis component under the thrown copy starts recording after the copy is
        // launched.
        obj.GetComponent<GunPickup>().SetJustThrownByPlayer(true);
        foreach (var recObj in obj.GetComponentsInChildren<LanridorThis>())
        {
            recObj.Record();
        }
        
        SpawnThrowawayAdditional(obj);
    }

    protected virtual void SpawnThrowawayAdditional(GameObject thrownGun)
    {
    }

    //Spawning bullet shell from gun. Used for weapons that pop shells out the gun
    public virtual void SpawnShell()
    {

    }

    /// <summary>
    /// Only fires when isWeaponReady is true. It stamps lastAttackTime, clears requiresReclick,
    /// speeds up any running draw, requests a time shift from attackTimeShiftDurationAmount and
    /// triggers the subclass attack animation.
    /// </summary>
    public virtual void Attack(Ray ray, LayerMask mask)
    {
        if (isWeaponReady())
        {
            lastAttackTime = Time.time;
            requiresReclick = false;
            SpeedupWeaponDraw();

            TimeControl.GetNewSimplifiedTimeShifter(attackTimeShiftDurationAmount.x, attackTimeShiftDurationAmount.y);
            LaunchAttackAnimation();
        }
    }

    /// <summary>
    /// Kills every stored tween and then empties the list, so the list holds only live tweens.
    /// </summary>
    protected void ClearAnimationTweens()
    {
        for (int i = 0; i < animationTweens.Count; i++)
        {
            animationTweens[i].Kill();
        }
        animationTweens.Clear();
    }

    protected virtual void LaunchAttackAnimation()
    {
        
    }

    /// <summary>
    /// Raycasts up to 500 units on the mask. A hit point exactly at the weapon's position, or a
    /// miss, falls back to a point 200 units ahead of the camera.
    /// </summary>
    public Vector3 GetTargetPoint(Ray ray, LayerMask mask)
    {
        Transform cameraTransform = CameraManager.Instance.StandardCameraTransform;
        RaycastHit hit;
        if(Physics.Raycast(ray, out hit, 500, mask))
        {
            if (Vector3.Distance(this.transform.position, hit.point) > 0)
            {
                return hit.point;
            } else
            {
                return cameraTransform.position + cameraTransform.forward * 200f;
            }
        } else
        {
            return cameraTransform.position + cameraTransform.forward * 200f;
        }
    }

    /// <summary>
    /// This overload reads Camera.main, unlike the others, which use CameraManager.
    /// </summary>
    public Vector3 GetTargetPoint()
    {
        Transform cameraTransform = Camera.main.transform;
        return cameraTransform.position + cameraTransform.forward * 200f;
    }

    public Vector3 GetTargetPoint(float distance)
    {
        Transform cameraTransform = CameraManager.Instance.StandardCameraTransform;
        return cameraTransform.position + cameraTransform.forward * distance;
    }

    /// <summary>
    /// Places the weapon at a fixed offset from the camera in world space, then tweens its local
    /// pose to the target over pickupDuration. The object stays inactive until the tween's OnStart
    /// callback enables it.
    /// </summary>
    protected virtual void LaunchDrawingAnimation(Vector3 finalPosition, Quaternion finalRotation) {
        if(weaponDrawTweener != null) {
            weaponDrawTweener.Kill();
        }
        
        Transform cameraTransform = CameraManager.Instance.StandardCameraTransform;
        transform.position = cameraTransform.position + cameraTransform.rotation * new Vector3(-0.65f, -0.1f, 0.1f);
        transform.rotation = cameraTransform.transform.rotation * Quaternion.Euler(0, -90, 45);
        weaponLaunchTweener = HOTween.To(transform, pickupDuration, new TweenParms()
            .Prop("localPosition", finalPosition).Prop("localRotation", finalRotation)
            .Ease(EaseType.EaseOutBack).UpdateType(UpdateType.Update).AutoKill(true)
            .OnStart(OnWeaponDrawStart)
            .OnUpdate(OnWeaponDrawUpdate)
            );
        weaponDrawTimescale = 1;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Drops the weapon to a lower offset over 1.6 seconds. The tween is not stored, so nothing
    /// here can later stop it.
    /// </summary>
    public void LaunchHideWeaponAnimationHackHackHack() {
        if (weaponDrawTweener != null)
        {
            weaponDrawTweener.Kill();
        }


        Vector3 finalPosition = new Vector3(-0.65f, -0.8f, -0.1f);
        Quaternion finalRotation = Quaternion.Euler(0, -90, 45);

        HOTween.To(transform, 1.6f, new TweenParms()
            .Prop("localPosition", finalPosition).Prop("localRotation", finalRotation)
            .Ease(EaseType.EaseOutBack).UpdateType(UpdateType.Update).AutoKill(true)
            );
    }

    protected void OnWeaponDrawStart()
    {
        gameObject.SetActive(true);
    }

    protected virtual void SpeedupWeaponDraw() {
        weaponDrawTimescale = 5;
    }

    public virtual void InstantWeaponDraw()
    {

        // GoTo(100) targets a time far beyond the 0.4-second draw, and the very large timescale
        // makes OnWeaponDrawUpdate finish the draw at once.
        weaponDrawTimescale = 5555;
        if(weaponLaunchTweener != null)
        {
            weaponLaunchTweener.GoTo(100, true);
            weaponLaunchTweener.timeScale = 5555;
        }

    }

    protected void OnWeaponDrawUpdate(TweenEvent data)
    {
        // With a duration of 0.4, the weapon becomes Ready after 0.02 seconds. From then on, every
        // update reapplies weaponDrawTimescale, so a later speed-up still takes effect.
        if(data.tween.elapsed/data.tween.duration > 0.05f)
        {
            state = WeaponState.Ready;
        	data.tween.timeScale = weaponDrawTimescale;
		}
    }

	/// <summary>
	/// Three checks apply: the weapon must not be drawing, 0.4 real seconds must have passed since
	/// pickup, and attackDelay must have passed. For example, with attackDelay 0.5 and a last
	/// attack at 10.0, it is ready only after time 10.5.
	/// </summary>
	public virtual bool isWeaponReady() {
		if (state == WeaponState.Drawing) {
			return false;
		}
        if (Time.realtimeSinceStartup - PickupRealTime < 0.4f)
        {
            return false;
        }
        if (Time.time - attackDelay > lastAttackTime) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Same as isWeaponReady but uses canThrowDelay. With the default of 0, a throw is allowed as
    /// soon as Time.time exceeds the last attack time.
    /// </summary>
    public bool isThrowReady()
    {
        if (state == WeaponState.Drawing)
        {
            return false;
        }
        if (Time.realtimeSinceStartup - PickupRealTime < 0.4f)
        {
            return false;
        }
        if (Time.time - canThrowDelay > lastAttackTime)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns the fraction of the cooldown that has passed. For example, 0.25 seconds into a 0.5
    /// delay gives 0.5, and the result is clamped to 1 after that.
    /// </summary>
    public float getWeaponReadyState()
    {
        return Mathf.Clamp((Time.time - lastAttackTime) / attackDelay, 0, 1);
    }

    protected void UpdateTweensTimescale()
    {

    }

    public void Recoil()
    {
		// Restarting resets the elapsed time and the previous value, so a new recoil replaces one
		// already in progress. The horizontal factor is drawn from the range -RecoilHorizontalMax
		// to RecoilHorizontalMax.
		if (RecoilForce.length > 1) {
			recoilAnim = true;
			recoilAnimElapsedTime = 0;
			recoilForcePrevValue = 0;
			if (RecoilHorizontalMax != 0)
			{
				recoilHorizontal = UnityEngine.Random.RandomRange(-RecoilHorizontalMax, RecoilHorizontalMax);
			}
		}
    }

    public virtual void ReportKill(int shotId = -1)
    {
    }
}
