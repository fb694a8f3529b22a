/*
 * When the hand holds handcuffs at start, throws them, equips the takedown weapon and removes this
 * component.
 */
using UnityEngine;

public class HandCuffsRemover : MonoBehaviour
{
	public GameObject takedownWeaponPrefab;

	private void Start()
	{
		if (HandManager.THIS.weapon != null && HandManager.THIS.weapon is HandCuffsWeapon)
		{
			HandManager.THIS.Throw();
			HandManager.THIS.Pickup(null, takedownWeaponPrefab, HandManager.THIS.transform);
			Object.Destroy(this);
		}
	}

	private void Update()
	{
	}
}
