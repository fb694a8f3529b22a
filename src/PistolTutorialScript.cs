/*
 * Shows the weapon-throw tutorial once. The player must have held a non-takedown weapon whose gun
 * ammoCount read below zero on ten frames since NoAmmo was last reset. NoAmmo counts down from 9
 * and goes back to 9 on any frame with no weapon or a takedown weapon.
 */
using UnityEngine;

public class PistolTutorialScript : MonoBehaviour
{
	public bool HadWeapon;
	public bool Displayed;
	public int NoAmmo = 9;
	// Start is called before the first frame update
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{
		
		Weapon weapon = HandManager.THIS.weapon;
		if (weapon == null || weapon is TakedownWeapon)
		{
			NoAmmo = 9;
		}
		
		if (weapon != null && !(weapon is TakedownWeapon))
		{
			
			HadWeapon = true;
			var gun = weapon as Gun;
			if (gun != null && gun.ammoCount < 0)
			{
					
				NoAmmo--;
			}
		}
		// Ten decrements take NoAmmo from 9 to -1; Displayed then stops the prompt from being
		// requested again.
		if (HadWeapon && NoAmmo  < 0 && !Displayed)
		{
			string t0Action = Assets.Scripts.SHGame.Instance.ControlsSettings.GetReadableKeyName("Throw");
			TutorialManager.CURRENT.RequestTutorialMessage("THROW_TUTORIAL_INPUT", "weaponthrow", 0.0f,0.0f ,t0Action);
			Displayed = true;
		}
		
		
		}
}
