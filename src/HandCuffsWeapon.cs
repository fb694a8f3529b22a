/*
 * A melee weapon for the cuffed state that can only activate interactive objects allowed while
 * cuffed. Each frame a trial raycast focuses such an object and sets the crosshair, and Attack
 * activates it and starts a time shift.
 */
using UnityEngine;

public class HandCuffsWeapon : MeleeWeapon
{
	private ObjectInFrontOfPlayerType objectInFront = ObjectInFrontOfPlayerType.None;

	public float pickupDistance = 1f;

	public Vector2 failedAttackTimeShiftDurationAmount;

	private void Start()
	{
		TextManager.DisplayQuick("HANDCUFFED", 0.4f);
	}

	/// <summary>
	/// The crosshair becomes the hand only if this frame's trial ray found an interactive object.
	/// </summary>
	private void Update()
	{
		Crosshair2D.Instance.SetCrosshairType(CrosshairType.None);
		AttackWithRayCast(CameraManager.Instance.GetCrosshairRay(), true);
		if (objectInFront == ObjectInFrontOfPlayerType.InteractiveObject)
		{
			Crosshair2D.Instance.SetCrosshairType(CrosshairType.Hand);
		}
		else
		{
			Crosshair2D.Instance.SetCrosshairType(CrosshairType.None);
		}
	}

	public override void Attack(Ray ray, LayerMask mask)
	{
		if (isWeaponReady())
		{
			TextManager.DisplayQuick("CUFFED ATTACK", 0.4f);
			base.Attack(ray, mask);
			AttackWithRayCast(ray, false);
		}
	}

	/// <summary>
	/// The ray reaches the longer of pickupDistance and attackingPlaneRange, but only hits nearer
	/// than attackingPlaneRange are tried, nearest first after sorting. A real attack starts the
	/// normal time shift on a match and the failed-attack shift otherwise.
	/// </summary>
	private void AttackWithRayCast(Ray ray, bool trialCheck)
	{
		int hitIndex = 0;
		RaycastHit[] hits = Physics.RaycastAll(ray, Mathf.Max(pickupDistance, attackingPlaneRange));
		System.Array.Sort(hits, (RaycastHit h1, RaycastHit h2) => h1.distance.CompareTo(h2.distance));
		for (hitIndex = 0; hitIndex < hits.Length; hitIndex++)
		{
			if (hits[hitIndex].distance < attackingPlaneRange)
			{
				objectInFront = AttackGameObject(hits[hitIndex].collider.gameObject, trialCheck);
				if (objectInFront != ObjectInFrontOfPlayerType.None)
				{
					if (!trialCheck)
					{
						TimeControl.GetNewSimplifiedTimeShifter(attackTimeShiftDurationAmount.x, attackTimeShiftDurationAmount.y);
					}
					return;
				}
			}
		}
		Debug.Log("hits: " + hits.Length);
		objectInFront = ObjectInFrontOfPlayerType.None;
		if (!trialCheck)
		{
			TimeControl.GetNewSimplifiedTimeShifter(failedAttackTimeShiftDurationAmount.x, failedAttackTimeShiftDurationAmount.y);
		}
	}

	/// <summary>
	/// Empty, so the cuffs cannot be thrown; ThrowForced destroys them and clears the hand.
	/// </summary>
	public override void Throw()
	{
	}

	public override void ThrowForced()
	{
		Object.Destroy(base.gameObject);
		HandManager.THIS.RemoveWeapon(true, false);
	}

	/// <summary>
	/// Trial calls only focus the object; real calls activate it.
	/// </summary>
	private ObjectInFrontOfPlayerType AttackGameObject(GameObject g, bool trialCheck)
	{
		if (g.GetComponent<InteractiveObject>() != null && g.GetComponent<InteractiveObject>().enabled && !g.GetComponent<InteractiveObject>().Used && g.GetComponent<InteractiveObject>().CanBeUsedHandCuffed)
		{
			if (trialCheck)
			{
				g.GetComponent<InteractiveObject>().SetFocus(true);
			}
			else
			{
				g.GetComponent<InteractiveObject>().Activate();
			}
			return ObjectInFrontOfPlayerType.InteractiveObject;
		}
		return ObjectInFrontOfPlayerType.Null;
	}
}
