/*
 * Weapon whose attack ignores the ray and mask, asks TeleportPower for an enemy and uses the power
 * on it. Picking it up forces the gun crosshair type.
 */
using UnityEngine;

public class HotswitchWeapon : Weapon
{
	[Header("HotswitchWeapon")]
	public TeleportPower TeleportPower;

	public override void Pickup(GunPickup pickup, bool silent = false)
	{
		base.Pickup(pickup, silent);
		Crosshair2D.Instance.SetCrosshairType(CrosshairType.Gun, false);
	}

	public override void Attack(Ray ray, LayerMask mask)
	{
		Vector3 point;
		GameObject enemy = TeleportPower.GetEnemy(out point);
		TeleportPower.Use(enemy);
	}
}
