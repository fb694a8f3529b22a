/*
 * Keeps a child ConcreteCrystalController in crystal form while Enterable is true and in concrete
 * form otherwise, and drives its hotswitch focus highlight. SetHotswitchFocus recharges the
 * intensity to 1 whatever its argument. Update decays the intensity by 6 per unscaled second, so
 * focus lasts about 0.15 seconds after the last call, (1 - 0.1) / 6, or for as long as
 * EnteringStarted is set.
 */
using System;
using UnityEngine;

public class HotswitchableObject : MonoBehaviour
{
	private ConcreteCrystalController crystalControllerDistributorSwitcher;

	public bool Enterable;

	public bool Entered;

	public bool EnteringStarted;

	public Action OnEnter;

	public Action OnEnteringStarted;

	public Transform TargetPosition;

	private float hotswitchEffectIntensity;

	private void Start()
	{
		// The true argument lets the lookup include inactive children.
		crystalControllerDistributorSwitcher = GetComponentInChildren<ConcreteCrystalController>(true);
	}

	private void Update()
	{
		if (Enterable && !crystalControllerDistributorSwitcher.IsCrystal)
		{
			crystalControllerDistributorSwitcher.MakeCrystal();
		}
		if (!Enterable && crystalControllerDistributorSwitcher.IsCrystal)
		{
			crystalControllerDistributorSwitcher.MakeConcrete();
		}
		crystalControllerDistributorSwitcher.FocusHotswitch(hotswitchEffectIntensity > 0.1f || EnteringStarted);
		// Unscaled time keeps the decay independent of slow motion.
		hotswitchEffectIntensity -= Time.unscaledDeltaTime * 6f;
	}

	public void SetHotswitchFocus(bool focus)
	{
		hotswitchEffectIntensity = 1f;
	}
}
