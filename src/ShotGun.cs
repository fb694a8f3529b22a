/*
 * Gun whose every Fire spawns one main bullet plus pelletsCount spread pellets, all tagged with
 * one shot id so the shotgun achievement can tally kills per shot. The pellets ignore each other's
 * collisions, and the shot plays sound, a delayed reload sound, muzzle flash and recoil.
 */
using System.Collections.Generic;
using Holoville.HOTween;
using UnityEngine;

public class ShotGun : Gun
{
    [Range(4, 20)]
    public int pelletsCount = 12;

    public AudioClip SFX_reload_1;

    private float vibratingTime = 0f;

    /// <summary>
    /// Shared by every shotgun instance; cycles through 0 to 9, and each value tags one shot's
    /// bullets and its kill tally.
    /// </summary>
    private static int ShotId = 0;

    protected override void Awake()
    {
        base.Awake();
    }

    public override void ReportKill(int shotId = -1)
    {
        if (AchievementManager.Instance != null)
        {
            AchievementManager.Instance.ShotgunAchievement.PrimaryKill(shotId);
        }
    }

    protected override void Fire(Ray ray, LayerMask mask, Gun weapon = null)
    {
        // Wraps before use: after the shot with id 9 the counter reaches 10, and the next shot
        // resets it to 0.
        if (ShotId > 9)
        {
            ShotId = 0;
        }

        if (AchievementManager.Instance != null)
        {
            // The slot is about to be reused, so kills an earlier shot recorded under it are
            // cleared first.
            AchievementManager.Instance.ShotgunAchievement.ClearShotKills(ShotId);
        }

        var bullets = new List<GameObject>();

        var target = GetTargetPoint(ray, mask);
        Vector3 spawnDirection = (target - GetVirtualMuzzlePosition()).normalized;
        // The main bullet follows the aim line scaled by 1.16, plus jitter of at most 1/35 (about
        // 0.029).
        Vector3 mainBulletPath = spawnDirection * 1.16f + UnityEngine.Random.insideUnitSphere / 35;

        bullets.Add(SpawnPooledBullet(mainBulletPath, bulletPrefab, true, this, ShotId));

        for (int i = 0; i < pelletsCount; i++)
        {
            // Pellets deviate by up to 2/15 (about 0.13) from the unit aim direction, a wider cone
            // than the main bullet.
            var tmp = spawnDirection + (UnityEngine.Random.insideUnitSphere / 15 * 2);
            bullets.Add(SpawnPooledBullet(tmp, bulletPrefab, false, this, ShotId));
        }

        IgnoreCollisions(bullets);
        AudioManager.Instance.PlayClip(SFXAttack, default(Vector3?), 0.6f, AudioManager.Instance.mixerGunshots, topVoices: 1);
        // Plays after attackDelay unless the gun has been thrown by then.
        Invoke("playReloadSound", attackDelay);
        base.SpawnMuzzleFlash();
        base.Recoil();
        AnalProbe.ActionListBuilder.Append("4");
        ShotId++;
    }

    private void playReloadSound()
    {
        if (state != WeaponState.Thrown)
        {
            AudioManager.Instance.PlayClip(SFX_reload_1, default(Vector3?), 1, AudioManager.Instance.mixerSfxEnvironment, 128);
        }
    }
    protected override void Update()
    {
        base.Update();
    }

    private void IgnoreCollisions(List<GameObject> bullets)
    {
        // Each unordered pair is handled once; the default 12 pellets plus the main bullet give 13
        // bullets and 78 pairs.
        for (int i = 0; i < bullets.Count; i++)
        {
            for (int j = i + 1; j < bullets.Count; j++)
            {
                Collider colliderI = bullets[i].GetComponent<Collider>();
                Collider colliderJ = bullets[j].GetComponent<Collider>();

                colliderI.enabled = true;
                colliderJ.enabled = true;

                Physics.IgnoreCollision(colliderI, colliderJ);
            }
        }
    }

    protected override void SpeedupWeaponDraw()
    {
        weaponDrawTimescale = 15.0f;
    }

    protected override void LaunchAttackAnimation()
    {
        ShootGunFireAnimation(1, 1);
    }

    protected override void LaunchNoAmmoAnimation()
    {
        GenericFireAnimation(0.1f, 0.5f);
    }

    protected override void LaunchDrawingAnimation(Vector3 finalPosition, Quaternion finalRotation)
    {
        if (weaponDrawTweener != null)
        {
            weaponDrawTweener.Kill();
        }

        {
            var cameraTransform = CameraManager.Instance.StandardCameraTransform;
            // The gun starts at a fixed offset left, below and ahead of the camera, then eases to
            // the given local pose with an overshoot.
            transform.position = cameraTransform.position +
                                 cameraTransform.rotation * new Vector3(-0.35f, -0.2f, 0.65f);
            transform.rotation = cameraTransform.transform.rotation * Quaternion.Euler(10, -30, -30);
            weaponLaunchTweener = HOTween.To(transform, pickupDuration, new TweenParms()
                .Prop("localPosition", finalPosition)
                .Prop("localRotation", finalRotation)
                .Ease(EaseType.EaseOutBack)
                .UpdateType(UpdateType.Update)
                .AutoKill(true)
                .OnStart(OnWeaponDrawStart)
                .OnUpdate(OnWeaponDrawUpdate));
            weaponDrawTimescale = 1;
            gameObject.SetActive(false);
        }
    }
}
