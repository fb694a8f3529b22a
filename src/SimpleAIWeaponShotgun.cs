/*
 * Fires pelletCount scattered bullets at once when ready.
 */
using UnityEngine;

public class SimpleAIWeaponShotgun : SimpleAIWeaponGun 
{
	public float pelletCount = 6.0f;
	
	public override void Attack()
	{
		if (IsWeaponReady())
		{
			Vector3 center = this.transform.forward;

			Vector3 bulletVector = center * 1.16f + Random.insideUnitSphere / (35);
			SpawnBullet(bulletVector);

			// With the default 6, the loop runs 5 times after the centre shot, giving 6 bullets.
			for (int i = 0; i < pelletCount - 1; i++)
			{
				Vector3 pelletVector = center + Random.insideUnitSphere / 15;
				SpawnBullet(pelletVector);
			}

			ResetAttackDelay();
		}
    }    
}
