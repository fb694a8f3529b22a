/*
 * Automatic rifle that fires in timed series. A trigger pull only stamps the series start; Update
 * then fires one bullet each time attackDelay has passed, for as long as the series lasts and ammo
 * remains. While a series runs it holds the attack time shifter at SeriesTimeModifier. Each pull
 * takes a shot id that is passed to every bullet of the series, so rifle achievement kills are
 * counted per series. An empty magazine takes two pulls: the first at zero ammo dry-fires and
 * drops ammoCount to -1, and the next throws the weapon.
 */
using UnityEngine;
using Holoville.HOTween;

public class MachineGun : Gun{

    public float seriesLength = 0.2f;
    /// <summary>
    /// Starts far in the past so no series is running; subtracting 10000 elsewhere ends a series
    /// early.
    /// </summary>
    private float lastSeriesStart = -1000.0f;

    public float SeriesTimeModifier = 0.2f;
    private bool attacking = false;
    private LayerMask mask;
    private static int ShotId = 0;

    public override void ReportKill(int shotId = -1)
    {
        if (AchievementManager.Instance != null)
            AchievementManager.Instance.RifleAchievement.PrimaryKill(shotId);
    }

    protected override void Update()
    {
        base.Update();

        // With seriesLength 0.2 and attackDelay 0.05, the first shot fires on the next frame and
        // the rest about every 0.05 s for 0.2 s, so roughly four or five bullets, depending on
        // frame timing.
        if (Time.time - lastSeriesStart < seriesLength)
        {
            attackTimeShifter.CurrentTimeModifier = SeriesTimeModifier;
            if (Time.time - lastAttackTime > attackDelay)
            {
                if (ammoCount > 0)
                {
                    ShootBulletsLol();
                    lastAttackTime = Time.time;
                }
                else
                {
                    // Out of ammo mid-series: the start is pushed far back, so the series ends on
                    // the next frame.
                    lastSeriesStart = lastSeriesStart - 10000;
                }
            }
            attacking = true;
        }
        else
        {
            attacking = false;
            attackTimeShifter.CurrentTimeModifier = 0.0f;
        }
    }

    protected override void Fire(Ray ray, LayerMask mask, Gun weapon = null)
    {
        // Each trigger pull takes the next shot id, cycling through 0..9.
        if (++ShotId > 9)
            ShotId = 0;
        // Clears any kills recorded for this id before it is reused for the new series.
        if (AchievementManager.Instance != null)
            AchievementManager.Instance.RifleAchievement.ClearShotKills(ShotId);
        // While the weapon is drawing, a pull changes neither ammo nor series state, but the mask
        // is still stored.
        if (this.state != WeaponState.Drawing)
        {
            if (ammoCount > 0)
            {
                lastSeriesStart = Time.time;
                // Backdating the last shot makes the first bullet fire on the next Update.
                lastAttackTime = Time.time - 1000.0f;
            }else if (ammoCount == 0)
            {
                ammoCount--;
                lastSeriesStart = lastSeriesStart - 10000;
                attackTimeShifter.CurrentTimeModifier = 0.0f;
                attacking = false;
                FireNoAmmo();
            }
            else
            {
                attackTimeShifter.CurrentTimeModifier = 0.0f;
                ThrowNoAmmo();
            }
        }

        // ShootBulletsLol uses this mask when aiming.
        this.mask = mask;
    }

    public override void Attack(Ray ray, LayerMask mask)
    {
        if (state != WeaponState.Thrown)
        {
            // Ignored while a series is running, so holding the trigger does not restart it. Under
            // the NoShooting modifier a pull throws the gun instead.
            if (!this.attacking)
            {
                lastAttackTime = Time.time;
                requiresReclick = false;
                SpeedupWeaponDraw();
                TimeControl.GetNewSimplifiedTimeShifter(attackTimeShiftDurationAmount.x, attackTimeShiftDurationAmount.y);
                if (GameplayModifiers.CURRENT.NoShooting == false)
                {
                    Fire(ray, mask, this);
                    AnalProbe.ActionListBuilder.Append("3");
                }
                else
                {
                    Throw();
                }
            }
        }
    }

    /// <summary>
    /// Alerts AI within radius 10. It aims from the virtual muzzle to the target point of the
    /// current crosshair ray, not the ray passed to Attack, and tags the pooled bullet with the
    /// series' ShotId.
    /// </summary>
    private void ShootBulletsLol()
    {
        BriraroAiManager.CURRENT.AlertInRadius(base.transform.position, 10.0f, 0.0f, 0.0f);

        LaunchAttackAnimation();

        //Calculate bullet direction
        Ray ray = CameraManager.Instance.GetCrosshairRay();
        Vector3 direction = (GetTargetPoint(ray, mask) - GetVirtualMuzzlePosition()).normalized;
        SpawnPooledBullet(direction, bulletPrefab, false, this, ShotId);

        SpawnMuzzleFlash();
        AudioManager.Instance.PlayClip(this.SFXAttack, null, 1.0f, AudioManager.Instance.mixerGunshots, 1);
        ammoCount--;
        this.Recoil();
    }

    protected override void SpawnThrowawayAdditional (GameObject thrownGun)
    {
        // Resets the time modifier so that throwing during a series does not leave time slowed.
        attackTimeShifter.CurrentTimeModifier = 0.0f;
        base.SpawnThrowawayAdditional(thrownGun);
    }

    protected override void SpeedupWeaponDraw()
    {
        // Raises the draw timescale to 9 when firing during a draw; LaunchDrawingAnimation sets it
        // back to 1.
        weaponDrawTimescale = 9.0f;
    }

    protected override void LaunchAttackAnimation()
    {
        this.MachineGunFireAnimation(1.0f, 1.0f);
    }

    protected override void LaunchNoAmmoAnimation()
    {
        this.GenericFireAnimation(0.1f, 0.5f);
    }

    protected override void LaunchDrawingAnimation(Vector3 finalPosition, Quaternion finalRotation)
    {
        if(weaponDrawTweener != null)
            weaponDrawTweener.Kill();
        Transform camT = CameraManager.Instance.StandardCameraTransform;
        // Starts the draw from a pose below, left of and in front of the camera, then tweens the
        // local pose to its final values over pickupDuration.
        transform.position = camT.position + camT.rotation * new Vector3(-0.35f, -0.2f, 0.65f);
        transform.rotation = camT.transform.rotation * Quaternion.Euler(10.0f, -30.0f, -30.0f);
        weaponLaunchTweener =
            HOTween.To(transform, this.pickupDuration, new TweenParms().Prop("localPosition", finalPosition)
            .Prop("localRotation", finalRotation).Ease(EaseType.EaseOutBack).UpdateType(UpdateType.Update).AutoKill(true)
            .OnStart(this.OnWeaponDrawStart).OnUpdate(this.OnWeaponDrawUpdate));
        weaponDrawTimescale = 1.0f;
        base.gameObject.SetActive(false);
    }
}
