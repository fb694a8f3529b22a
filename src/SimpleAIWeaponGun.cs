/*
 * Fires one bullet along ShootDirection when the weapon is ready, then restarts the attack delay.
 */
using UnityEngine;

public class SimpleAIWeaponGun : SimpleAIWeapon 
{
	public GameObject bulletPrefab;	

	public override void Attack()
	{
		if (IsWeaponReady())
		{
			SpawnBullet(ShootDirection);
			ResetAttackDelay();
			ShootHappened = true;
		}
	}

	protected void SpawnBullet(Vector3 bulletVector)
	{
		// Orientation comes from ShootDirection, not bulletVector, so shotgun pellets with a
		// scattered bulletVector all face the same way while moving in different directions.
		Quaternion lookRotation = Quaternion.LookRotation(ShootDirection);
		GameObject bullet = (GameObject)Instantiate(bulletPrefab, BulletSpawnPoint.position, lookRotation);

		if (bullet != null)
		{
			bullet.name = "EnemyBullet";
			bullet.tag = "EnemyBullet";
			bullet.transform.parent = Folders.Bullets;
			bullet.GetComponent<Rigidbody>().AddForce(bulletVector * projectileSpeed, ForceMode.Impulse);
			bullet.GetComponent<Rigidbody>().velocity = bulletVector * projectileSpeed;
			bullet.GetComponent<Bullet>().SetParentWeaponId(gameObject);
		}
	}
}
