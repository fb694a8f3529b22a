/*
 * Holds the shared timing and alertness state for an AI-held weapon. Subclasses override Attack
 * and Setup. An attack is ready once the attack-delay countdown is below zero and alertness
 * exceeds 1.05 times alertDelay. Update counts the delay down, scaled by WeaponSpeedMultiplier.
 * SetWeaponAlertness raises or lowers alertness each frame, and attacking resets the delay. Drop
 * spawns a physical pickup in the weapon's place.
 */
using System;
using UnityEngine;

public class PejAiWeapon : MonoBehaviour
{
	private void Awake()
	{
	}

	private void Start()
	{
		this._bodyPart = base.transform.GetComponentInParent<BriraroAiBodyPart>();
	}

	/// <summary>
	/// Starts the countdown at a full attackDelay and alertness at minus alertDelay, so both must
	/// build up before the first shot.
	/// </summary>
	public void Initialize()
	{
		this._currentAttackDelay = this.attackDelay;
		this._alertness = -this.alertDelay;
	}

	private void Update()
	{
		this._currentAttackDelay -= Time.deltaTime * this.WeaponSpeedMultiplier;
		if (this._bodyPart == null)
		{
			this._bodyPart = base.transform.GetComponentInParent<BriraroAiBodyPart>();
		}
		// Visibility eases 10% per frame toward timeScale minus 0.25, clamped to 0..1. At
		// timeScale 1 it approaches 0.75.
		float targetVisibility = Time.timeScale - 0.25f;
		targetVisibility = Mathf.Clamp01(targetVisibility);
		this.visibility = this.visibility * 0.9f + targetVisibility * 0.1f;
		if (GameplayModifiers.CURRENT.EnemiesVisibleOnlyOnMove)
		{
			if (this.weaponRenderer != null)
			{
				if (this.weaponRenderer == null)
				{
					MeshRenderer[] componentsInChildren = base.GetComponentsInChildren<MeshRenderer>(false);
					if (componentsInChildren.Length > 0)
					{
						this.weaponRenderer = componentsInChildren[0];
					}
				}
			}
		}
	}

	public virtual void Setup(GameObject weaponPickup, BriraroAiController controller)
	{
	}

	/// <summary>
	/// Alertness is clamped to the range from -alertDelay*0.001 to alertDelay*2. Once it passes 1,
	/// it jumps to the cap. With alertDelay 0.5 the range is -0.0005..1.0, and IsAttackReady needs
	/// more than 0.525.
	/// </summary>
	public void SetWeaponAlertness(bool v)
	{
		if (v)
		{
			this._alertness += Time.deltaTime * this.WeaponSpeedMultiplier;
		}
		else
		{
			this._alertness -= Time.deltaTime * this.WeaponSpeedMultiplier;
		}
		if (this._alertness > 1f)
		{
			this._alertness = 1999f;
		}
		this._alertness = Mathf.Clamp(this._alertness, -this.alertDelay * 0.001f, this.alertDelay * 2f);
	}

	/// <summary>
	/// The 1999 is cut to the upper clamp bound by the call that follows.
	/// </summary>
	public void ForceMaxWeaponAlertness()
	{
		this._alertness = 1999f;
		this.SetWeaponAlertness(true);
	}

	public void ForceMinWeaponAlertness()
	{
		this._alertness = -1999f;
		this.SetWeaponAlertness(false);
	}

	public virtual void Attack(Vector3 target)
	{
		this.ShootHappened = true;
		this.ResetAttackDelay();
	}

	public bool IsAttackReady()
	{
		return this._currentAttackDelay < 0f && this._alertness > this.alertDelay * 1.05f;
	}

	/// <summary>
	/// With attackDelay 0.5 and 0.25 left, this gives 0.5. It exceeds 1 once the countdown goes
	/// negative.
	/// </summary>
	public float GetAttackReadiness()
	{
		return 1f - this._currentAttackDelay / this.attackDelay;
	}

	public virtual float GetWeaponAlertness()
	{
		return Mathf.Clamp(this._alertness / this.alertDelay, 0f, 1f);
	}

	public virtual bool IsInMiddleOfSeries()
	{
		return false;
	}

	/// <summary>
	/// Four times alertDelay sits above the clamp cap and holds only until the next
	/// SetWeaponAlertness call clamps it back to alertDelay*2.
	/// </summary>
	public void SetFullyAlerted()
	{
		this._alertness = this.alertDelay * 4f;
	}

	public void SetAttackReady()
	{
		this._alertness = this.alertDelay * 4f;
		this._currentAttackDelay = -1999f;
	}

	public float GetTimeToReady()
	{
		return this._currentAttackDelay;
	}

	public void ResetAttackDelay()
	{
		// Adds up to 10% random jitter. An attackDelay of 0.5 yields 0.5 to 0.55.
		this._currentAttackDelay = this.attackDelay + UnityEngine.Random.Range(0f, this.attackDelay / 10f);
	}

	/// <summary>
	/// Creates a falling pickup at the weapon's pose, tagged with OwnerID. It ignores collisions
	/// with the given hand colliders so it does not snag on them. Returns null when no pickupPrefab
	/// is set.
	/// </summary>
	public virtual GameObject Drop(Vector3 generalDirection, int OwnerID = -1, Collider[] handCollidersToIgnore = null )
	{
		if (this.pickupPrefab != null)
		{
			GameObject pickupGun = UnityEngine.Object.Instantiate<GameObject>(this.pickupPrefab, base.transform.position, base.transform.rotation);
			pickupGun.transform.parent = Folders.Pickups;
			pickupGun.GetComponent<GunPickup>().OwnerID = OwnerID;
			pickupGun.GetComponent<GunPickup>().MakeInstantlyPickable();
			
			if (handCollidersToIgnore!=null)
			{
				Collider gunPickUpCollider = pickupGun.GetComponent<Collider>();
				for (int i = 0; i < handCollidersToIgnore.Length; i++)
				{
					Physics.IgnoreCollision(gunPickUpCollider, handCollidersToIgnore[i]);
				}
			}
			pickupGun.GetComponent<Rigidbody>().isKinematic = false;
			pickupGun.AddComponent<ShatterGunPickup>();
			return pickupGun;
		}
		return null;
	}

	/// <summary>
	/// A player within 2 units gets a soft drop. The pickup links to the parent's Rigidbody, or to
	/// the grandparent's when the parent has none.
	/// </summary>
	protected void DroppedObjectCorrection(GameObject g)
	{
		DetachGunPickup detachGunPickup = g.gameObject.AddComponent<DetachGunPickup>();
		if (PlayerActions.CURRENT != null)
		{
			if ((PlayerActions.CURRENT.transform.position - base.transform.position).magnitude < 2f)
			{
				detachGunPickup.dropSoftly = true;
			}
		}
		detachGunPickup.rbToConnect = base.transform.parent.GetComponent<Rigidbody>();
		if (detachGunPickup.rbToConnect == null)
		{
			detachGunPickup.rbToConnect = base.transform.parent.parent.GetComponent<Rigidbody>();
		}
	}

	/// <summary>
	/// A bullet hitting the weapon knocks back the holding body part and shatters both the
	/// controller's last dropped weapon pickup and the bullet.
	/// </summary>
	private void OnCollisionEnter(Collision col)
	{
		Bullet component = col.gameObject.GetComponent<Bullet>();
		if (component != null)
		{
			this._bodyPart.TakeDownAttackReaction(col.relativeVelocity.normalized);
			this._bodyPart.GetBody().controller.GetLastDroppedWeapon().GetComponent<GunPickup>().Shatter();
			component.Shatter(col.relativeVelocity.normalized, true);
		}
	}

	public void TakeDownReaction(Vector3 pushDirection)
	{
		this._bodyPart.TakeDownAttackReaction(pushDirection);
	}

	public float projectileSpeed = 28f;

	public float attackDelay = 0.5f;

	public float alertDelay = 0.5f;

	public GameObject pickupPrefab;

	protected BriraroAiBodyPart _bodyPart;

	protected float _currentAttackDelay;

	protected float _alertness;

	public bool ShootHappened = false;

	public Vector3 VirtualPosition = Vector3.zero;

	public Vector3 PejAiPosition;

	public float minimalPredictiveAttackDistance = 0.5f;

	public float WeaponSpeedMultiplier = 1f;

	private float visibility;

	private MeshRenderer weaponRenderer;
}
