/*
 * Manages a weapon lying in the world that can be picked up, thrown, broken or held by an enemy.
 * Awake rolls an ammo count from the gun prefab, Init files the object under the pickups folder
 * and adds a child trigger collider, and Update runs the material glow, velocity tracking and
 * timers. Physics contacts are stored in OnCollisionEnter and handled in the next FixedUpdate, and
 * shatter requests are queued the same way and run there. Pickup either flies the object to the
 * player's hand and destroys it, or shatters it when already used. AttachToEnemy saves and removes
 * the rigidbody, and DetachFromEnemy rebuilds it.
 */
using System;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;

public class GunPickup : MonoBehaviour
{
	[Header("Pickup")]
	public GameObject gunPrefab;

	public GameObject enemyGunPrefab;

	public GameObject shatteredInstance;

	public AudioClip SFXPickup;

	public AudioClip SFXPickupUnscaled;

	public AudioClip SFXThrow;

	/// <summary>
	/// Update raises pickupTimer up to this bound; MakeInstantlyPickable lowers it to 0.01.
	/// </summary>
	private float pickupDelay = 0.05f;

	private float pickupTimer;

	/// <summary>
	/// Starts at -0.3 and Update lowers it while used, so a used pickup meets the below-zero test
	/// in HandleCollision and breaks on a non-bullet contact.
	/// </summary>
	private float shatterSafeTime = -0.3f;

	/// <summary>
	/// Seconds left in the just-thrown window. Update counts it down every frame, and
	/// JustThrownByPlayer is true only while it is above zero.
	/// </summary>
	private float justThrownByPlayerTime = -1f;

	public bool shattersOnEnemyHit = true;

	public Vector3 oldVelocity = Vector3.zero;

	/// <summary>
	/// -1 means no count set yet; Awake then rolls one from the gun prefab.
	/// </summary>
	public int ammoCount = -1;

	public int OwnerID = -1;

	/// <summary>
	/// Set once the pickup is taken or stripped; a later Pickup call shatters it instead.
	/// </summary>
	public bool used;

	private bool shattered;

	/// <summary>
	/// Radius of the trigger sphere that GunPickupCollider adds.
	/// </summary>
	public static float colliderRadius = 0.5f;

	protected bool AddSphericalPickupCollider = true;

	public bool deactivateShatteredInstance = true;

	private float pickupEffectIntensity;

	private bool pickupEffectIntensityChanged;

	public GameObject ShatterSoundPrefab;

	public GameObject BounceSoundPrefab;

	public bool unpickableByEnemy;

	public bool stunsOnEnemyCollision;

	public bool isKiller;

	public bool IsGun;

	public bool IsKatana;

	/// <summary>
	/// RevertPosition acts only while this is below zero and then sets it to 1. FixedUpdate lowers
	/// it each step, so another revert is allowed after two more fixed steps.
	/// </summary>
	private int positionHasBeenRevertedCounter = -1;

	public bool IsInPickupAnimation { get; set; }

	public bool ResetLocalPosition { get; set; }

	public virtual void Awake()
	{
		// Ammo is rolled only for Gun prefabs with no count set. Integer Random.Range excludes its
		// max: ammoMin 3 and ammoMax 5 with MoreBullets give 9 to 14.
		if ((gunPrefab.GetComponent<Gun>() != null) && (ammoCount < 0))
		{
			Gun component = gunPrefab.GetComponent<Gun>();
			float ammoMultiplier = GameplayModifiers.CURRENT.MoreBullets ? 3f : 1f;
			SetAmmoCount(UnityEngine.Random.Range((int)((float)component.ammoMin * ammoMultiplier), (int)((float)component.ammoMax * ammoMultiplier)));
		}
		InitSoundsPrefabs();
		ResetLocalPosition = true;
	}

	protected virtual void InitSoundsPrefabs()
	{
		if (ShatterSoundPrefab == null)
		{
			ShatterSoundPrefab = AudioManager.AudioClipsGameObjects["Sounds/shatterable_shatter"];
		}
		if (BounceSoundPrefab == null)
		{
			BounceSoundPrefab = AudioManager.AudioClipsGameObjects["Sounds/gun_bounce_off_wall"];
		}
	}

	public virtual void Start()
	{
		Init();
	}

	protected virtual int GetPickupLayer()
	{
		return LayerMask.NameToLayer("Pickups");
	}

	public void Init()
	{
		// The broken model stays hidden until ShatterInternal shows it.
		if (deactivateShatteredInstance && shatteredInstance != null)
		{
			shatteredInstance.SetActive(false);
		}
		// Held pickups keep their parent; only free, enemy-pickable ones move under the pickups
		// folder.
		if (!unpickableByEnemy && !attachToEnemy)
		{
			base.transform.parent = Folders.Pickups;
		}
		// A held pickup keeps its layer. Its local transform is reset if ResetLocalPosition is
		// set, which Awake does.
		if (!attachToEnemy)
		{
			base.gameObject.layer = GetPickupLayer();
		}
		else if (ResetLocalPosition)
		{
			base.transform.ResetLocalTransform();
		}
		base.gameObject.tag = "GroundGun";
		// The child trigger is added only once; GunPickupCollider.Start gives it a sphere of
		// colliderRadius.
		if (AddSphericalPickupCollider && GetComponentInChildren<GunPickupCollider>() == null)
		{
			new GameObject
			{
				transform = 
				{
					parent = base.transform,
					localPosition = Vector3.zero
				},
				name = "Collider"
			}.AddComponent<GunPickupCollider>();
		}
		pickupEffectIntensity = 0f;
		// Renderers are cached for the glow, which Update writes to while the intensity is
		// changing.
		mesh = GetComponentsInChildren<Renderer>();
		IsReserved = false;
		body = GetComponent<Rigidbody>();
		// lastPosition and lastRotation seed the pose that RevertPosition restores.
		StartPosition = base.transform.position;
		lastPosition = base.transform.position;
		lastRotation = base.transform.rotation;
	}

	/// <summary>
	/// Turns the glow off at once on every material and fetches the renderers if Init has not run.
	/// </summary>
	public void AvailablePickupEffectReset()
	{
		pickupEffectIntensity = 0f;
		if (mesh == null)
		{
			mesh = GetComponentsInChildren<Renderer>();
		}
		for (int i = 0; i < mesh.Length; i++)
		{
			Renderer renderer = mesh[i];
			for (int j = 0; j < renderer.materials.Length; j++)
			{
				renderer.materials[j].SetFloat("_Focus", pickupEffectIntensity);
			}
		}
	}

	/// <summary>
	/// Update always runs the fade-out, so this must be called every frame to hold the glow. A rise
	/// of 6 per second against a fall of 2 nets 4, so the glow reaches 1 in about 0.25 s, in
	/// unscaled time.
	/// </summary>
	public void AvailablePickupEffectFadeIn()
	{
		pickupEffectIntensityChanged = true;
		pickupEffectIntensity += Time.unscaledDeltaTime * 6f;
		if ((double)pickupEffectIntensity > 1.0)
		{
			pickupEffectIntensity = 1f;
		}
	}

	public void AvailablePickupEffectFadeOut()
	{
		pickupEffectIntensityChanged = true;
		pickupEffectIntensity -= Time.unscaledDeltaTime * 2f;
		// Snaps to zero once less than one frame's fade is left, and clears the flag so Update
		// stops writing materials.
		if ((double)pickupEffectIntensity < (double)Time.unscaledDeltaTime * 2.0)
		{
			pickupEffectIntensity = 0f;
			pickupEffectIntensityChanged = false;
		}
	}

	public virtual void Update()
	{
		if (pickupEffectIntensityChanged)
		{
			for (int i = 0; i < mesh.Length; i++)
			{
				Renderer renderer = mesh[i];
				for (int j = 0; j < renderer.materials.Length; j++)
				{
					renderer.materials[j].SetFloat("_Focus", pickupEffectIntensity);
				}
			}
		}
		// Runs every frame, so the glow decays unless FadeIn is also called.
		AvailablePickupEffectFadeOut();
		if (body != null)
		{
			// Below speed 2, a thrown pickup stops stunning the enemies it hits.
			if ((double)body.velocity.magnitude < 2.0)
			{
				stunsOnEnemyCollision = false;
			}
			oldVelocity = body.velocity;
		}
		if ((double)pickupTimer < (double)pickupDelay)
		{
			pickupTimer += Time.deltaTime;
		}
		if (used)
		{
			shatterSafeTime -= Time.deltaTime;
		}
		if ((double)pickupEffectIntensity > 1.0)
		{
			pickupEffectIntensity = 1f;
		}
		justThrownByPlayerTime -= Time.deltaTime;
		// The detach countdown uses scaled time, so slow motion stretches how long an enemy holds
		// the pickup.
		if (detachTimer)
		{
			detachTime -= Time.deltaTime;
			if ((double)detachTime <= 0.0)
			{
				DetachFromEnemy();
				detachTimer = false;
				detachTime = 0f;
			}
		}
	}

	private void FixedUpdate()
	{
		// Only the first contact stored since the last fixed step is handled; OnCollisionEnter
		// drops later ones until this clears the slot.
		if (collisionToBeHandled != null)
		{
			HandleCollision(collisionToBeHandled);
			collisionToBeHandled = null;
		}
		// A queued shatter runs after this step's collision. Pickup refuses while one is pending.
		if (shatterOnNextFixedUpdate)
		{
			shatterOnNextFixedUpdate = false;
			ShatterInternal(shatterOnNextFixedUpdateCenter);
		}
		// The pose saved each fixed step is the one RevertPosition restores.
		lastPosition = base.transform.position;
		lastRotation = base.transform.rotation;
		positionHasBeenRevertedCounter--;
	}

	private void RevertPosition()
	{
		if (positionHasBeenRevertedCounter < 0)
		{
			base.transform.position = lastPosition;
			base.transform.rotation = lastRotation;
			positionHasBeenRevertedCounter = 1;
		}
	}

	private void OnCollisionEnter(Collision col)
	{
		if (collisionToBeHandled == null)
		{
			collisionToBeHandled = col;
		}
	}

	private void HandleCollision(Collision col)
	{
		// Contacts are ignored while the pickup tween runs.
		if (!(col.collider == null) && !IsInPickupAnimation)
		{
			// Wall hits above speed 1 play a bounce sound at speed/40 + 0.5, capped at 1. A 10 m/s
			// hit plays at 0.75, and 20 m/s or faster plays at full volume.
			if ((double)col.relativeVelocity.magnitude > 1.0 && col.collider.gameObject.layer == LayerMask.NameToLayer("Environment"))
			{
				AudioSource audioSource = AudioManager.Instance.PlaySound(BounceSoundPrefab, base.transform.position, 0f);
				if (audioSource != null)
				{
					audioSource.volume = Mathf.Min(col.relativeVelocity.magnitude / 40f + 0.5f, 1f);
				}
			}
			// A bullet hit only spawns particles at the contact, facing along its normal; it never
			// breaks the pickup.
			if (col.gameObject.GetComponent<Bullet>() != null)
			{
				StaticParticles.InstantiateParticles(StaticParticles.CURRENT.BlackCrystalShatterParticles, col.contacts[0].point, Quaternion.FromToRotation(Vector3.up, col.contacts[0].normal), null);
			}
			else
			{
				// Any other contact queues a break at the contact point if used. If the body is
				// slower than 2, it is stopped and dropped to discrete collision detection.
				if (used && (double)shatterSafeTime < 0.0)
				{
					Shatter(col.contacts[0].point);
				}
				Rigidbody component = GetComponent<Rigidbody>();
				if (component != null && (double)component.velocity.magnitude < 2.0)
				{
					component.velocity = Vector3.zero;
					component.collisionDetectionMode = CollisionDetectionMode.Discrete;
				}
			}
		}
	}

	/// <summary>
	/// Returns true only when the pickup goes to the hand. It refuses while inactive or with a
	/// shatter queued, and a used pickup is shattered instead, returning false.
	/// </summary>
	public virtual bool Pickup()
	{
		if (!base.isActiveAndEnabled || shatterOnNextFixedUpdate)
		{
			return false;
		}
		pickupEffectIntensity = 0f;
		if (!used)
		{
			// Needs an object tagged Player. HandManager equips gunPrefab before this object flies
			// toward the hand.
			GameObject gameObject = GameObject.FindWithTag("Player");
			HandManager.THIS.Pickup(this, gunPrefab, gameObject.transform);
			used = true;
			float t = 0.2f;
			// Over 0.2 s of unscaled time, the object moves to 0.1 left and 0.2 below the player
			// position in camera space and spins 1720 degrees on each axis.
			// OnWeaponPickupAnimationComplete then runs.
			HOTween.To(base.transform, t, new TweenParms().Prop("position", gameObject.transform.position + CameraManager.Instance.StandardCameraTransform.rotation * new Vector3(-0.1f, -0.2f, 0f)).Prop("rotation", CameraManager.Instance.StandardCameraTransform.rotation * Quaternion.Euler(1720f, 1720f, 1720f))
				.Ease(EaseType.Linear)
				.UpdateType(UpdateType.TimeScaleIndependentUpdate)
				.AutoKill(true)
				.OnComplete((TweenDelegate.TweenCallback)OnWeaponPickupAnimationComplete));
			IsInPickupAnimation = true;
			// Colliders and this component are switched off, so no contact, Update or FixedUpdate
			// logic touches the flying object.
			Collider component = GetComponent<Collider>();
			if (component != null)
			{
				component.enabled = false;
			}
			if (MainCollider != null)
			{
				MainCollider.enabled = false;
			}
			base.enabled = false;
			if (AchievementManager.Instance != null)
			{
				AchievementManager.Instance.WeaponAchievement.CleanCurrentWeapon();
			}
			return true;
		}
		PlayerActions.ShakeGlowReaction();
		Shatter();
		return false;
	}

	/// <summary>
	/// OnlyOneBullet lowers any count above 1 to 1; counts of 0 or below pass unchanged.
	/// </summary>
	public void SetAmmoCount(int count)
	{
		ammoCount = count;
		if (ammoCount > 1 && GameplayModifiers.CURRENT.OnlyOneBullet)
		{
			ammoCount = 1;
		}
	}

	public void Shatter()
	{
		Shatter(base.transform.position);
	}

	/// <summary>
	/// Only queues the break. The first center asked for wins, and later calls are ignored until
	/// FixedUpdate runs it.
	/// </summary>
	public void Shatter(Vector3 center)
	{
		if (!shatterOnNextFixedUpdate)
		{
			shatterOnNextFixedUpdateCenter = center;
			shatterOnNextFixedUpdate = true;
		}
	}

	private bool shatterOnNextFixedUpdate;

	private Vector3 shatterOnNextFixedUpdateCenter = Vector3.zero;

	/// <summary>
	/// Breaks the pickup once. The broken model is shown under the debris folder, its pieces are
	/// pushed apart, nearby enemies are stunned, and both objects are destroyed.
	/// </summary>
	protected virtual void ShatterInternal(Vector3 origin)
	{
		if (!shattered)
		{
			if (GetComponentInChildren<LanridorThis>() == null)
			{
				Debug.LogError("warning! object: " + base.gameObject.name + " is not recorded, but should be!");
			}
			origin = (origin + base.transform.position) / 2f;
			LanridorThisExtensionMethods.ReleaseRecorders(base.gameObject);
			if (shatteredInstance != null)
			{
				shatteredInstance.SetActive(true);
				shatteredInstance.transform.parent = Folders.Debris;
				Rigidbody component = GetComponent<Rigidbody>();
				// Without a rigidbody and never held by an enemy, the shatter is asked for again on the
				// next fixed step.
				if (component == null && !attachToEnemy)
				{
					Shatter();
					return;
				}
				else
				{
					// Pieces take a tenth of the pickup's velocity plus a 0.25 impulse away from
					// their centroid. Two pieces at x=0 and x=2 share centroid x=1, so they fly
					// apart in opposite directions.
					Vector3 a = (!(component != null)) ? Vector3.zero : component.velocity;
					Rigidbody[] componentsInChildren = shatteredInstance.GetComponentsInChildren<Rigidbody>();
					Vector3 zero = Vector3.zero;
					int pieceCount = 0;
					foreach (Rigidbody rigidbody in componentsInChildren)
					{
						pieceCount++;
						zero += rigidbody.transform.position;
					}
					// Keeps the division from running when the broken model has no rigidbodies.
					if (pieceCount != 0)
					{
						zero /= (float)pieceCount;
					}
					foreach (Rigidbody rigidbody2 in componentsInChildren)
					{
						rigidbody2.velocity = a / 10f;
						rigidbody2.mass = 0.15f;
						rigidbody2.angularDrag = 0f;
						rigidbody2.interpolation = RigidbodyInterpolation.Interpolate;
						Vector3 a2 = rigidbody2.transform.position - zero;
						rigidbody2.AddForce(a2.normalized * 0.25f, ForceMode.Impulse);
						rigidbody2.AddTorque(UnityEngine.Random.insideUnitSphere * 1f);
						// Each piece without a phase animation gets one that destroys the piece
						// when it ends.
						if (rigidbody2.gameObject.GetComponent<AnimHDRPhase>() == null)
						{
							AnimHDRPhase.AddAnimHDRPhaseComponent(rigidbody2.gameObject, 0f, 2f, 0.125f).DestroyOnAnimEnd = true;
						}
						// Pieces leave the broken model so they outlive its destruction below.
						rigidbody2.transform.parent = Folders.Debris;
						if (rigidbody2.gameObject.GetComponent<LanridorThis>() == null)
						{
							Debug.LogError("warning! object: " + base.gameObject.name + " is not recorded, but should be!");
						}
					}
					AudioManager.Instance.PlaySound(ShatterSoundPrefab, base.transform.position, 0f);
					shattered = true;
				}
			}
			// Stun and destruction run even without a broken model. The 1-unit stun sphere is
			// centered on the pickup, not on the contact.
			StunEnemiesAround(base.transform.position, 1f);
			UnityEngine.Object.Destroy(base.gameObject, 0f);
			UnityEngine.Object.Destroy(shatteredInstance, 0f);
		}
	}

	/// <summary>
	/// Each enemy body is stunned once even when several of its parts overlap the sphere. It is
	/// pushed along the vector from point to the first of its parts found.
	/// </summary>
	public void StunEnemiesAround(Vector3 point, float radius)
	{
		Collider[] colliders = Physics.OverlapSphere(point, radius);
		System.Collections.Generic.List<PejAiBody> list = new System.Collections.Generic.List<PejAiBody>();
		for (int i = 0; i < colliders.Length; i++)
		{
			BriraroAiBodyPart component = colliders[i].gameObject.GetComponent<BriraroAiBodyPart>();
			if (component != null && !list.Contains(component.GetBody()))
			{
				component.GetBody().Stun(component.transform.position - point);
				list.Add(component.GetBody());
			}
		}
	}

	/// <summary>
	/// Ends the pickup tween by releasing the recorders and destroying the object in the world.
	/// </summary>
	public virtual void OnWeaponPickupAnimationComplete()
	{
		IsInPickupAnimation = false;
		LanridorThisExtensionMethods.ReleaseRecorders(base.gameObject);
		UnityEngine.Object.Destroy(base.gameObject, 0f);
	}

	/// <summary>
	/// Also ends the just-thrown window, since JustThrownByPlayer needs a value above zero.
	/// </summary>
	public void MakeInstantlyPickable()
	{
		pickupDelay = 0.01f;
		justThrownByPlayerTime = 0f;
	}

	/// <summary>
	/// With zero ammo and marked used, a later Pickup call shatters it.
	/// </summary>
	public void MakeUnpickable()
	{
		ammoCount = 0;
		used = true;
	}

	/// <summary>
	/// Turns the pickup into a held weapon: it leaves the pickup layer and tag, loses its child
	/// trigger and interpolation, and is marked used.
	/// </summary>
	public virtual void StripToUseAsAWeapon()
	{
		base.gameObject.layer = LayerMask.NameToLayer("Weapon");
		base.gameObject.tag = "Untagged";
		UnityEngine.Object.Destroy(GetComponentInChildren<GunPickupCollider>());
		Rigidbody component = GetComponent<Rigidbody>();
		if (component != null)
		{
			component.interpolation = RigidbodyInterpolation.None;
		}
		used = true;
	}

	public bool CanShatterWithBriraroAiBody(int InstanceID)
	{
		return InstanceID != OwnerID;
	}

	/// <summary>
	/// true needs a rigidbody and opens a 0.3 s window with continuous detection; false pushes the
	/// window far below zero. Both turn stunning on, and Update clears it once speed drops under 2.
	/// </summary>
	public void SetJustThrownByPlayer(bool v = true)
	{
		if (v)
		{
			GetComponent<Rigidbody>().collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
			justThrownByPlayerTime = 0.3f;
			stunsOnEnemyCollision = true;
		}
		else
		{
			justThrownByPlayerTime = -100.3f;
			stunsOnEnemyCollision = true;
		}
	}

	public bool JustThrownByPlayer()
	{
		return (double)justThrownByPlayerTime > 0.0;
	}

	/// <summary>
	/// Re-enables the colliders that Pickup turned off.
	/// </summary>
	public virtual void EnableColliders()
	{
		Collider component = base.gameObject.GetComponent<Collider>();
		if (component != null)
		{
			component.enabled = true;
		}
		if (MainCollider != null)
		{
			MainCollider.enabled = true;
		}
	}

	public virtual void OnEnemyPickup()
	{
	}

	private Quaternion lastRotation;

	private Vector3 lastPosition;

	private Renderer[] mesh;

	private Rigidbody body;

	protected bool attachToEnemy;

	public Collider MainCollider;

	public bool IsReserved;

	public Vector3 StartPosition;

	private Collision collisionToBeHandled;

	protected RigidBodyDefinition rigidBodyDefinition;

	private bool detachTimer;

	private float detachTime;

	/// <summary>
	/// Reflects the detach timer, so an attachment with detachTime 0 reports false here.
	/// </summary>
	public bool IsAttachedToEnemy
	{
		get
		{
			return detachTimer;
		}
	}

	public bool OverrideDetachVelocity { get; set; }

	public Vector3 DetachVelocityOverride { get; set; }

	public Vector3 DetachAngularVelocityOverride { get; set; }

	/// <summary>
	/// With tricky, position and rotation are local to the parent; otherwise they are world values
	/// set before parenting, so the world pose is kept. The rigidbody's settings are saved and the
	/// body removed. A nonzero detachTime starts the countdown that Update runs.
	/// </summary>
	public virtual void AttachToEnemy(Transform parent, Vector3 position, Quaternion rotation, float detachTime = 0f, bool tricky = false)
	{
		if (tricky)
		{
			base.transform.SetParent(parent);
			base.transform.localPosition = position;
			base.transform.localRotation = rotation;
		}
		else
		{
			base.transform.position = position;
			base.transform.rotation = rotation;
			base.transform.SetParent(parent);
		}
		attachToEnemy = true;
		Rigidbody component = GetComponent<Rigidbody>();
		if (component != null)
		{
			rigidBodyDefinition = new RigidBodyDefinition(component);
			UnityEngine.Object.Destroy(component);
		}
		base.gameObject.SetLayerRecursively(LayerMask.NameToLayer("DeadEnemies"));
		if ((double)detachTime != 0.0)
		{
			detachTimer = true;
			this.detachTime = detachTime;
		}
		// Cleared on each attach, so overrides must be set after this call.
		OverrideDetachVelocity = false;
	}

	/// <summary>
	/// Rebuilds the saved rigidbody with either the override velocities or the parent's velocity
	/// and ten times its angular velocity. The parent is read before the pickup moves back under
	/// the pickups folder.
	/// </summary>
	public virtual void DetachFromEnemy()
	{
		if (rigidBodyDefinition != null)
		{
			Rigidbody rigidbody = rigidBodyDefinition.AddRigidbody(base.gameObject);
			if (OverrideDetachVelocity)
			{
				rigidbody.angularVelocity = DetachAngularVelocityOverride;
				rigidbody.velocity = DetachVelocityOverride;
			}
			else
			{
				Rigidbody component = base.transform.parent.GetComponent<Rigidbody>();
				if (component != null)
				{
					rigidbody.angularVelocity = component.angularVelocity * 10f;
					rigidbody.velocity = component.velocity;
				}
			}
		}
		base.transform.SetParent(Folders.Pickups);
		Collider pickupCollider = GetComponent<Collider>();
		if (pickupCollider != null)
		{
			pickupCollider.enabled = true;
		}
		base.gameObject.SetLayerRecursively(LayerMask.NameToLayer("Pickups"));
		detachTimer = false;
		// Listeners are called after the pickup is back on the pickups layer.
		if (OnDetachEventDelegate != null)
		{
			OnDetachEventDelegate(this);
		}
	}

	public DetachEventDelegate OnDetachEventDelegate;

	public delegate void DetachEventDelegate(GunPickup gunPickup);

	/// <summary>
	/// Snapshot of rigidbody settings, so a removed body can be rebuilt with the same values.
	/// </summary>
	protected class RigidBodyDefinition
	{
		/// <summary>
		/// Defaults: mass 1, no drag, gravity on, interpolated, continuous dynamic detection.
		/// </summary>
		public RigidBodyDefinition()
		{
			Mass = 1f;
			Drag = 0f;
			AngularDrag = 0f;
			IsKinematic = false;
			UseGravity = true;
			Interpolation = RigidbodyInterpolation.Interpolate;
			CollisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
		}

		public RigidBodyDefinition(Rigidbody rb)
		{
			Mass = rb.mass;
			Drag = rb.drag;
			AngularDrag = rb.angularDrag;
			IsKinematic = rb.isKinematic;
			UseGravity = rb.useGravity;
			Interpolation = rb.interpolation;
			CollisionDetectionMode = rb.collisionDetectionMode;
		}

		public float Mass { get; set; }

		public float Drag { get; set; }

		public float AngularDrag { get; set; }

		public bool IsKinematic { get; set; }

		public bool UseGravity { get; set; }

		public RigidbodyInterpolation Interpolation { get; set; }

		public CollisionDetectionMode CollisionDetectionMode { get; set; }

		/// <summary>
		/// Reuses a rigidbody already on the object and applies each stored setting to it.
		/// </summary>
		public Rigidbody AddRigidbody(GameObject gameObject)
		{
			Rigidbody rigidbody = gameObject.GetComponent<Rigidbody>();
			if (rigidbody == null)
			{
				rigidbody = gameObject.AddComponent<Rigidbody>();
			}
			rigidbody.mass = Mass;
			rigidbody.drag = Drag;
			rigidbody.angularDrag = AngularDrag;
			rigidbody.isKinematic = IsKinematic;
			rigidbody.useGravity = UseGravity;
			rigidbody.interpolation = Interpolation;
			rigidbody.collisionDetectionMode = CollisionDetectionMode;
			return rigidbody;
		}
	}
}
