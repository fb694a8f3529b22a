/*
 * Shotgun that spawns PelletCount pellets per shot, each aimed along the shot vector plus random
 * scatter, with one sound and one muzzle flash per shot. ShotgunConfigProxy exposes the pellet
 * count with an inspector range.
 */
using System;
using UnityEngine;

[Serializable]
public class ShotgunConfigProxy : GunConfigProxyBase
{
    [Range(0,100)]
    public int PelletCount;
}

public class EnemyShotgun : EnemyGunBase
{
    public int PelletCount = 10;


    public override float MaxAimAdjustmentDegrees
    {
        get { return 60; }
    }

    public override float AimAdjustmentSpeed
    {
        // Evaluates to 18000.
        get { return 60*60*5; }
    }

    public override void Wield(GameObject wielder)
    {
        var animator = wielder.GetComponent<Animator>();
        animator.runtimeAnimatorController = Resources.Load<RuntimeAnimatorController>("Animations/Enemy/ShotgunEnemyController");
        base.Wield(wielder);
    }

    public override UnityEngine.Object GetDroppablePrefab()
    {
        return Resources.Load("Prefabs/Weapons/ShotGunPickup");
    }

    protected override void Fire(Vector3 shotVector)
    {
        // The 90° pitch offset only applies until each pellet's forward is overwritten below.
        var modifiedBulletRot = Quaternion.Euler(MuzzleRotation.eulerAngles.x-90, MuzzleRotation.eulerAngles.y,
            MuzzleRotation.eulerAngles.z);
        for (int i = 0; i < PelletCount; i++)
        {
            // The offset is not renormalized. A unit shot vector plus up to 1/7 ≈ 0.14 of random
            // length gives pellet speeds from about 0.86 to 1.14 times BulletSpeed.
            var pelletSpread = shotVector + UnityEngine.Random.insideUnitSphere/7f;
            var real = Instantiate(BulletPrefab, MuzzlePosition, modifiedBulletRot) as GameObject;
            real.transform.forward = pelletSpread;
            real.name = "EnemyBullet - Shotgun";
            real.tag = "EnemyBullet";
            real.transform.parent = BulletFolder;

            real.GetComponent<Rigidbody>().AddForce(pelletSpread * BulletSpeed, ForceMode.Impulse);
            real.GetComponent<Rigidbody>().velocity = pelletSpread * BulletSpeed;

            real.GetComponent<Bullet>().SetParentWeaponId(gameObject);

        }
		AudioManager.Instance.PlaySound(GunShotSound, transform.position, 0, 128);
        Instantiate(MuzzleFlashPrefab, MuzzlePosition, MuzzleRotation).transform.parent = BulletFolder;
    }
}
