/*
 * Pistol that fires one bullet per shot. Wield swaps the wielder's animator controller. Fire
 * spawns a tagged bullet at the cached muzzle pose, launches it along the shot vector at
 * BulletSpeed, and parents it and a muzzle flash under the bullet folder. It also tells the bullet
 * which weapon fired it.
 */
using UnityEngine;

public class EnemyPistol : EnemyGunBase
{
    public override float MaxAimAdjustmentDegrees
    {
        get { return 40; }
    }

    public override float AimAdjustmentSpeed
    {
        get { return 90; }
    }

    public override void Wield(GameObject wielder)
    {
        var animator = wielder.GetComponent<Animator>();
        animator.runtimeAnimatorController = Resources.Load<RuntimeAnimatorController>("Animations/Enemy/PistolEnemyController");
        base.Wield(wielder);
    }

    public override Object GetDroppablePrefab()
    {
        return Resources.Load("Prefabs/Weapons/PistolGunPickup");
    }

    protected override void Fire(Vector3 shotVector)
    {
        // The rotation is rebuilt from the muzzle's Euler angles unchanged; the shot vector, not
        // this rotation, sets the flight direction.
        var modifiedBulletRot = Quaternion.Euler(MuzzleRotation.eulerAngles.x, MuzzleRotation.eulerAngles.y,
            MuzzleRotation.eulerAngles.z);
        var real = Instantiate(BulletPrefab, MuzzlePosition , modifiedBulletRot) as GameObject;
        real.name = "EnemyBullet - Pistol";
        real.tag = "EnemyBullet";
        real.transform.parent = BulletFolder;

        real.GetComponent<Rigidbody>().AddForce(shotVector * BulletSpeed, ForceMode.Impulse);
        real.GetComponent<Rigidbody>().velocity = shotVector * BulletSpeed;

		AudioManager.Instance.PlaySound(GunShotSound, transform.position, 0, 128);
        Instantiate(MuzzleFlashPrefab, MuzzlePosition, MuzzleRotation).transform.parent = BulletFolder;
	    real.GetComponent<Bullet>().SetParentWeaponId(gameObject);

    }
}
