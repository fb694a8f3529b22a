/*
 * Machine gun that turns each base-class shot into a burst. Fire only stores the direction and
 * refills the bullet count. Update then spawns one bullet whenever more than
 * TimeBetweenBulletsInSeries has passed since the last one. MachinegunConfigProxy holds the same
 * burst settings with inspector ranges.
 */
using System;
using UnityEngine;

[Serializable]
public class MachinegunConfigProxy : GunConfigProxyBase
{
    [Range(0, 1)]
    public float TimeBetweenBulletsInSeries;
    [Range(0,10)]
    public int BulletsPerSeries;
    [Range(0f, 3f)]
    public float SeriesSpread;
}

public class EnemyMachinegun : EnemyGunBase
{
    private int _bulletsToFireThisSeries;
    private float _lastShotTime;

    public float TimeBetweenBulletsInSeries;
    public int BulletsPerSeries;
    public float SeriesSpread;

    private Vector3 _currentShotVector;


    public override float MaxAimAdjustmentDegrees
    {
        get { return 60; }
    }

    public override float AimAdjustmentSpeed
    {
        // Evaluates to 80000, far above the pistol's 90.
        get { return 80000; }
    }

    public override void Wield(GameObject wielder)
    {
        var animator = wielder.GetComponent<Animator>();
        animator.runtimeAnimatorController = Resources.Load<RuntimeAnimatorController>("Animations/Enemy/MachinegunEnemyController");
        base.Wield(wielder);
    }

    public override UnityEngine.Object GetDroppablePrefab()
    {
        return Resources.Load("Prefabs/Weapons/MachineGunPickup");
    }

    private void Update()
    {
        // For example, 5 bullets at 0.1 s spacing spread a burst over about half a second. Each
        // bullet's direction is the stored one plus a random unit vector scaled by SeriesSpread,
        // then renormalized.
        if (_bulletsToFireThisSeries > 0 && _lastShotTime + TimeBetweenBulletsInSeries < Time.time)
        {
            _lastShotTime = Time.time;
            _bulletsToFireThisSeries--;
            Shoot((_currentShotVector + UnityEngine.Random.onUnitSphere*SeriesSpread).normalized);
        }
    }

    protected override void Fire(Vector3 shotVector)
    {
        _currentShotVector = shotVector;
        // A new Fire during a burst restarts the count and replaces the direction.
        _bulletsToFireThisSeries = BulletsPerSeries;
    }

    protected void Shoot(Vector3 shotVector)
    {
        var modifiedBulletRot = Quaternion.Euler(MuzzleRotation.eulerAngles.x, MuzzleRotation.eulerAngles.y,
            MuzzleRotation.eulerAngles.z);
        var real = Instantiate(BulletPrefab, MuzzlePosition, modifiedBulletRot) as GameObject;
        real.name = "EnemyBullet - Machinegun";
        real.tag = "EnemyBullet";
        real.transform.parent = BulletFolder;

        real.GetComponent<Rigidbody>().AddForce(shotVector*BulletSpeed, ForceMode.Impulse);
        real.GetComponent<Rigidbody>().velocity = shotVector*BulletSpeed;

        // Sound and muzzle flash play once per bullet here, not once per burst.
        AudioManager.Instance.PlaySound(GunShotSound, transform.position, 0, 128);
        Instantiate(MuzzleFlashPrefab, MuzzlePosition, MuzzleRotation).transform.parent = BulletFolder;
    }
}
