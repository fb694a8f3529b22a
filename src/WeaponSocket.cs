/*
 * Drives aim IK for a held weapon and blends it out when the weapon is dropped. AttachWeapon
 * parents the weapon here and, given a grip, hooks a left-hand solve onto the aim solver's
 * post-update. OnDropWeapon starts a per-frame fade of the shared weight in Update, and the socket
 * hides itself once the fade has ended and, for a GunPickup, once its detach event has fired, in
 * either order.
 */
using System.Security.Principal;
using UnityEngine;
using RootMotion.FinalIK;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;
using Holoville.HOTween.Plugins.Core;

public class WeaponSocket : MonoBehaviour
{
	public AimIK AimIK;
	public WeaponType WeaponType;
	public CCDIK LeftHandIK;

	private Tweener shootTweener;
	private Transform leftHandTarget;

	public delegate void OnDeactiveIKDelegate();
	public OnDeactiveIKDelegate OnDeactiveIK;


	/// <summary>
	/// Writing sets the aim weight and mirrors it onto the left-hand solver when present; reading
	/// returns only the aim weight.
	/// </summary>
	public float IKWeight
	{
		get
		{
			return this.AimIK.GetIKSolver().GetIKPositionWeight();
		}
		set
		{
			this.AimIK.GetIKSolver().SetIKPositionWeight(value);

			if (LeftHandIK != null)
			{
				LeftHandIK.GetIKSolver().SetIKPositionWeight(value);
			}
		}
	}

	public void AttachWeapon(PejAiWeapon weapon, Transform leftHandGrip = null)
	{
		// A drop fade still running is cancelled and its left-hand hook removed, so the handler is
		// not subscribed twice.
		if (dropWeaponIKWeightBlend)
		{
			dropWeaponIKWeightBlend = false;
			if (LeftHandIK != null)
			{
				LeftHandIK.gameObject.SetActive(false);
				leftHandTarget = null;
				AimIK.GetIKSolver().OnPostUpdate -= LeftHandIKUpdate;
			}
		}
		detachWeaponWait = false;
		this.gameObject.SetActive(true);
		weapon.transform.SetParent(this.gameObject.transform);
		if (LeftHandIK != null && leftHandGrip != null)
		{
			LeftHandIK.gameObject.SetActive(true);
			leftHandTarget = leftHandGrip;
			AimIK.GetIKSolver().OnPostUpdate += LeftHandIKUpdate;
		}

		IKWeight = 0;
	}

	private float dropWeaponIKWeightBlendSpeed = 2;
	public bool dropWeaponIKWeightBlend { get; private set; }
	private bool detachWeaponWait;
	public void OnDropWeapon(GameObject droppedWeapon)
	{
		dropWeaponIKWeightBlend = true;
		if (droppedWeapon != null)
		{
			GunPickup gunPickup = droppedWeapon.GetComponent<GunPickup>();
			if (gunPickup != null)
			{
				gunPickup.OnDetachEventDelegate += OnDetachWeapon;
				detachWeaponWait = true;
			}
		}
	}

	public void OnDetachWeapon(GunPickup gunPickup)
	{
		// Hides the socket only if the fade has already finished; otherwise Update hides it when
		// the fade ends, since the wait flag is now cleared.
		if (dropWeaponIKWeightBlend == false && detachWeaponWait)
		{
			this.gameObject.SetActive(false);
		}
		detachWeaponWait = false;
	}

	public void Update()
	{
		if (dropWeaponIKWeightBlend)
		{
			// At speed 2, a weight of 1 reaches 0 in half a second, e.g. 0.9 drops to about 0.867
			// in a 1/60 s frame.
			float weight = IKWeight - Time.deltaTime * dropWeaponIKWeightBlendSpeed;
			if (weight <= 0)
			{
				IKWeight = 0;
				if (!detachWeaponWait)
				{
					this.gameObject.SetActive(false);
				}
				dropWeaponIKWeightBlend = false;

				if (LeftHandIK != null)
				{
					LeftHandIK.gameObject.SetActive(false);
					leftHandTarget = null;
					AimIK.GetIKSolver().OnPostUpdate -= LeftHandIKUpdate;
				}

				if (OnDeactiveIK != null)
				{
					OnDeactiveIK.Invoke();
				}
			}
			else
			{
				IKWeight = weight;
			}
		}
	}

	Vector3 prevLeftHandTargetPosition = Vector3.zero;

	public void UpdateIK()
	{
		// Solves the aim once on demand, enabling DoUpdate only for this call.
		AimIK.GetIKSolver().DoUpdate = true;
		AimIK.GetIKSolver().Update();
		AimIK.GetIKSolver().DoUpdate = false;
	}

	private void LeftHandIKUpdate()
	{
		if (LeftHandIK != null && leftHandTarget != null)
		{
			LeftHandIK.GetIKSolver().SetIKPosition(leftHandTarget.position);

			LeftHandIK.GetIKSolver().DoUpdate = true;
			LeftHandIK.GetIKSolver().Update();
			LeftHandIK.GetIKSolver().DoUpdate = false;
			prevLeftHandTargetPosition = leftHandTarget.position;
		}

		else if (LeftHandIK != null)
		{
			// Without a target, the hand holds its last solved position and follows the fading
			// weight.
			LeftHandIK.GetIKSolver().SetIKPosition(prevLeftHandTargetPosition);
			LeftHandIK.GetIKSolver().SetIKPositionWeight(IKWeight);

			LeftHandIK.GetIKSolver().DoUpdate = true;
			LeftHandIK.GetIKSolver().Update();
			LeftHandIK.GetIKSolver().DoUpdate = false;
		}
	}

	public void OnKill()
	{
		IKWeight = 0f;
		this.AimIK.enabled = false;
		if (LeftHandIK != null)
		{
			LeftHandIK.enabled = false;
		}
	}

	public static WeaponType CheckWeaponType (PejAiWeapon weapon)
	{
		// The first matching test wins; any other weapon gives None.
		var t = WeaponType.None;
		if (weapon is MachineGunPejAiWeapon)
			t = WeaponType.Machinegun;
		else if (weapon is ShotGunPejAiWeapon)
			t = WeaponType.Shotgun;
		else if (weapon is GunPejAiWeapon)
			t = WeaponType.Pistol;
		else if (weapon is HotswitchBriraroAiWeapon)
			t = WeaponType.Pistol;
		return t;
	}

}
