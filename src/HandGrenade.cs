/*
 * A one-shot gun that fires by throwing an armed grenade, passing the fuse timer between the hand,
 * the thrown copy and the ground pickup.
 */
using UnityEngine;

public class HandGrenade : Gun
{
	private bool throwArmed;

	// The hand's explosive, kept from Start: the hand is destroyed at once when thrown, before the thrown copy takes its timer.
	private Explosive explosive;

	protected override void Start()
	{
		ammoCount = 1;
		explosive = base.gameObject.GetComponent<Explosive>();
		// The hand's fuse length comes from the thrown model's Explosive.
		explosive.countdown = throwawayModel.GetComponent<Explosive>().countdown;
	}

	/// <summary>
	/// Empty, so the base Gun Update does not run.
	/// </summary>
	protected override void Update()
	{
	}

	protected override void Fire(Ray ray, LayerMask mask, Gun weapon = null)
	{
		ThrowArmed();
		AudioManager.Instance.PlayClip(SFXAttack, GameObject.FindWithTag("Player").transform.position, 1f, AudioManager.Instance.mixerSfxEnvironment, 128, false, false, true);
	}

	public void ThrowArmed()
	{
		throwArmed = true;
		Throw();
	}

	/// <summary>
	/// The thrown copy continues the hand's timer and is armed only when thrown through ThrowArmed.
	/// </summary>
	protected override void SpawnThrowawayAdditional(GameObject thrownGun)
	{
		Explosive component = thrownGun.GetComponent<Explosive>();
		component.timer = explosive.timer;
		if (throwArmed)
		{
			component.Arm();
		}
	}

	/// <summary>
	/// Takes the ground grenade's state and timer before the base pickup, so a picked-up grenade
	/// resumes both.
	/// </summary>
	public override void Pickup(GunPickup pickup, bool silent = false)
	{
		if (pickup != null)
		{
			base.GetComponent<Explosive>().state = pickup.GetComponent<Explosive>().state;
			base.GetComponent<Explosive>().timer = pickup.GetComponent<Explosive>().timer;
		}
		base.Pickup(pickup, silent);
	}
}
