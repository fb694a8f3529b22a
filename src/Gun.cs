/*
 * Base for firearms: it tracks ammo, fires pooled bullets, ejects shells and plays tweened recoil
 * on the weapon's Container. Attack walks ammoCount through three states. Above 0 it fires, or
 * throws under the NoShooting modifier, and counts down. At exactly 0 it dry-fires once and drops
 * to -1. Below 0 every attack calls ThrowNoAmmo. Remaining ammo travels with a thrown gun through
 * SpawnThrowawayAdditional, and Pickup copies it back. Subclasses choose among the three
 * fire-animation helpers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Assets.Scripts;
using Holoville.HOTween;
using Assets.Scripts.Utilities;


public abstract class Gun : Weapon
{
    public Transform muzzle;
    public Transform muzzleFlash;

    /// <summary>
    /// Position where the shell prefab will be spawned.
    /// </summary>
    public Transform ShellSpawn;

    /// <summary>
    /// Shell prefab width physics, usually a defalced GameObject.
    /// </summary>
    public GameObject ShellPrefab;


    /// <summary>
    /// Above 0 means shots remain, 0 means the next attack dry-fires, and -1 means the gun is
    /// treated as fully spent.
    /// </summary>
    public int ammoCount;
    /// <summary>
    /// Bounds for the random ammo roll in Pickup; Unity's integer Random.Range excludes the
    /// maximum, so min 3 and max 6 gives 3, 4 or 5.
    /// </summary>
    public int ammoMin;
    public int ammoMax;

    public GameObject bulletPrefab;
    public GameObject muzzleFlashPrefab;
    /// <summary>
    /// Launch speed given to every bullet spawned by SpawnPooledBullet.
    /// </summary>
    public float bulletSpeed = 28f;

    /// <summary>
    /// Cleared by the first shot, so the "shooting" tutorial knowledge is set only from the second
    /// shot on.
    /// </summary>
    private bool firstShot = true;


    public enum PooledBulletType { ShotGunBullet, NormalGunBullet }

    /// <summary>
    /// Finds the child transforms by the exact names "Muzzle" and "MuzzleFlash". Under the
    /// NoShooting modifier, the gun starts in its throwing pose.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        muzzle = this.transform.Find("Muzzle");
        muzzleFlash = this.transform.Find("MuzzleFlash");
        if (GameplayModifiers.CURRENT.NoShooting)
        {
            SwitchWeaponPositionToThrowing();
        }
    }


    protected override void Update()
    {
        base.Update();
        DebugText.WriteFloat("Ammo: ", ammoCount);
    }

    /// <summary>
    /// A null pickup rolls fresh ammo, and OnlyOneBullet overrides that roll to 1. A real pickup's
    /// ammoCount is copied as is, so the modifier does not apply to it.
    /// </summary>
    public override void Pickup(GunPickup pickup, bool silent = false)
    {
        base.Pickup(pickup, silent);
        TutorialManager.CURRENT.SetPlayerKnowledge("gunpickup", true);
        Crosshair2D.Instance.SetCrosshairType(CrosshairType.Gun);

        if (pickup == null)
        {
            ammoCount = UnityEngine.Random.Range(ammoMin, ammoMax);
            if (GameplayModifiers.CURRENT.OnlyOneBullet)
            {
                ammoCount = 1; // only one bullet
            }
        }
        else
        {
            ammoCount = pickup.ammoCount;
        }
    }

    /// <summary>
    /// Thrown or not-ready weapons and a failing AdditionalShootingCheck ignore the attack. Each
    /// shot alerts AI within 10 units, and the ready sound is scheduled for attackDelay later.
    /// lastAttackTime is written after base.Attack runs.
    /// </summary>
    public override void Attack(UnityEngine.Ray ray, UnityEngine.LayerMask mask)
    {
        if (state == WeaponState.Thrown || !isWeaponReady())
            return;

        if (AdditionalShootingCheck != null && !AdditionalShootingCheck())
            return;
        if (ammoCount > 0)
        {
            if (!firstShot)
            {
                TutorialManager.CURRENT.SetPlayerKnowledge("shooting", true);
            }
            if (firstShot)
                firstShot = false;
            BriraroAiManager.CURRENT.AlertInRadius(this.transform.position, 10f, 0, 0);
            if (!GameplayModifiers.CURRENT.NoShooting)
            {
                Fire(ray, mask);
            }
            else
            {
                Throw();
            }
            ammoCount--;
            if (SFXReadyToShoot != null)
                base.Invoke("PlayReadyToShootSound", attackDelay);
            base.Attack(ray, mask);

            lastAttackTime = Time.time;
            Crosshair2D.Instance.PlayReloadAnim(attackDelay);
        }
        else if (ammoCount == 0)
        {
            FireNoAmmo();
            // Moving to -1 makes later attacks take the ThrowNoAmmo branch instead of repeating
            // the empty message.
            ammoCount--; // to not trigger Out of Ammo message.
            SwitchWeaponPositionToThrowing();
        }
        else
            ThrowNoAmmo();
    }

    public void SwitchWeaponPositionToThrowing()
    {
        ThrowingRotationSwitcher[] throwingRotationSwitchers = this.transform.GetComponentsInChildren<ThrowingRotationSwitcher>();
        foreach (ThrowingRotationSwitcher component in throwingRotationSwitchers)
        {
            component.SwitchToThrowing();
        }
    }

    /// <summary>
    /// Aims from the virtual muzzle at the ray's target point. If an enemy collider is within 1
    /// unit along that direction, its controller gets NotDeadlyTimer 0.5. The controller is found
    /// on a PejAiBody directly or through a body part. A non-jittered pooled bullet is then
    /// launched, followed by the sound, flash and recoil.
    /// </summary>
    protected virtual void Fire(UnityEngine.Ray ray, UnityEngine.LayerMask mask, Gun weapon = null)
    {
        if(AchievementManager.Instance != null)
            AchievementManager.Instance.WeaponAchievement.BulletShot();

        Vector3 bulletVector = (GetTargetPoint(ray, mask) - GetVirtualMuzzlePosition()).normalized;

        UnityEngine.Debug.DrawRay(GetVirtualMuzzlePosition(), bulletVector.normalized * 1f, Color.black,
            0.7f);

        RaycastHit hit;
        const float distance = 1f;

        int layerMask = LayerMask.GetMask(new []{"Enemies"});
        if (UnityEngine.Physics.Raycast(GetVirtualMuzzlePosition(), bulletVector, out hit, distance, layerMask))
        {
            BriraroAiController enemy = null;
            if (hit.collider.GetComponent<PejAiBody>() != null)
            {
                enemy = hit.collider.GetComponent<PejAiBody>().controller;
            }
            else if (hit.collider.GetComponent<BriraroAiBodyPart>() != null)
            {
                enemy = hit.collider.GetComponent<BriraroAiBodyPart>().GetBody().controller;
            }

            if (enemy != null)
                enemy.NotDeadlyTimer = 0.5f;;
        }
        SpawnPooledBullet(bulletVector, bulletPrefab, false, weapon);
        AudioManager.Instance.PlayClip(SFXAttack, null, 1f, AudioManager.Instance.mixerGunshots, 1);
        SpawnMuzzleFlash();
        Recoil();
    }

    /// <summary>
    /// Shows one of four phrase sets; Random.Range(0, 4) picks index 0 to 3.
    /// </summary>
    protected virtual void FireNoAmmo()
    {
        LaunchNoAmmoAnimation();
        TimeControl.GetNewSimplifiedTimeShifter(this.attackTimeShiftDurationAmount.x, this.attackTimeShiftDurationAmount.y);
        var phrases = new List<string[]>();
        phrases.Add("Gun.01.IT_S_EMPTY".ListT().ToArray());
        phrases.Add("Gun.02.NO_AMMO".ListT().ToArray());
        phrases.Add("Gun.03.OUT__OF__AMMO".ListT().ToArray());
        phrases.Add("Gun.04.IT_S__OUT".ListT().ToArray());
        TextManager.DisplayQuick(phrases[UnityEngine.Random.Range(0, phrases.Count)], false, 0.2f);
        AudioManager.Instance.PlayClip(SFXNoAmmo, null, 1f, AudioManager.Instance.mixerSfxEnvironment);

        AnalProbe.ActionListBuilder.Append("a");
    }

    /// <summary>
    /// Starts bullets at the camera, nudged 0.1 units toward the muzzle, rather than at the visible
    /// muzzle. If the muzzle is 0.5 units to the camera's right, the start point is 0.1 units to
    /// the right.
    /// </summary>
    protected Vector3 GetVirtualMuzzlePosition()
    {
        Transform cameraTransform = CameraManager.Instance.StandardCameraTransform;
        Vector3 retVal = cameraTransform.position;
        Vector3 distanceToGun = (this.muzzle.transform.position - cameraTransform.position).normalized;
        retVal = retVal + distanceToGun*0.1f;
        return retVal;
    }

    /// <summary>
    /// Takes a bullet from the pool and places it at the virtual muzzle, adding jitter of up to
    /// 0.02 units when useRandom is set. It faces the bullet along bulletVector, freezes its
    /// rotation and launches it at bulletSpeed. owner is cleared, and Weapon and ShotId are stored
    /// as passed, defaulting to null and -1.
    /// </summary>
    protected GameObject SpawnPooledBullet(Vector3 bulletVector, GameObject bullet, bool useRandom, Gun weapon = null, Int32 shotId = -1)
    {
        Quaternion bulletRotation = Quaternion.LookRotation(bulletVector);

        GameObject bulletGameObject = PoolerScript.Instance.GetObject(bullet);
        Bullet bulletComponent = bulletGameObject.GetComponent<Bullet>();
        bulletComponent.SetParentWeaponId(gameObject);
        if (useRandom)
        {
            bulletGameObject.transform.position = GetVirtualMuzzlePosition() + UnityEngine.Random.insideUnitSphere * 0.02f;
        }
        else
        {
            bulletGameObject.transform.position = GetVirtualMuzzlePosition();
        }
        bulletGameObject.name = "PlayerBullet";
        bulletGameObject.tag = "PlayerBullet";
        bulletGameObject.transform.rotation = bulletRotation;
        bulletComponent.BulletRigidbody.freezeRotation = true;
        bulletComponent.LaunchInDirectionWithSpeed(bulletVector, this.bulletSpeed);
        bulletComponent.DelayBulletAndTrailAppearance();

        bulletComponent.additionalContinousCheck = true;
        bulletComponent.owner = null;
        bulletComponent.Weapon = weapon;
        bulletComponent.ShotId = shotId;

        SolidifyRigidbodies(1.5f);
        return bulletGameObject;
    }

    public override void SpawnShell()
    {
        //Do not spawn shells if out of ammo
        if (ammoCount < 0 || ShellPrefab == null)
            return;

        //Instantiate shell and add to its rigidbody forces.
        GameObject shell = GameObject.Instantiate(ShellPrefab, ShellSpawn.position, ShellSpawn.rotation) as GameObject;

        // The shell gets a sideways impulse of 0.3 to 0.4 along ShellSpawn.right, a random spin,
        // and a push of 1 back along the main camera's forward.
        if (shell != null)
        {
            shell.GetComponent<Rigidbody>().AddForceAtPosition(ShellSpawn.right * 0.1f * UnityEngine.Random.Range(3f, 4f), ShellSpawn.position, ForceMode.Impulse);
            shell.GetComponent<Rigidbody>().AddRelativeTorque(UnityEngine.Random.insideUnitSphere * 1000.0f);
            shell.GetComponent<Rigidbody>().AddForce((Camera.main.transform).forward * -1f, ForceMode.Impulse);

            shell.AddComponent<BlendMaterialFov>().Setup(20f, 60f, 0.2f);
        }
    }

    protected void SpawnMuzzleFlash()
    {
        if (muzzleFlashPrefab != null)
        {
            StaticParticles.InstantiateParticles(muzzleFlashPrefab, muzzleFlash.position, muzzleFlash.rotation, this.transform);
        }
    }

    /// <summary>
    /// An empty gun that is thrown becomes unpickable and is destroyed after 2 s; otherwise its
    /// ammo is stored on the pickup.
    /// </summary>
    protected override void SpawnThrowawayAdditional(GameObject thrownGun)
    {
        if (this.ammoCount <= 0)
        {
            thrownGun.GetComponent<GunPickup>().MakeUnpickable();
            Destroy(thrownGun, 2f);
        }
        else
        {
            thrownGun.GetComponent<GunPickup>().SetAmmoCount(this.ammoCount);
        }
    }

    /// <summary>
    /// Two tweens split the total time in half. The first kicks the Container up, right and back
    /// while pitching it by -30 × amountScale with a random roll of up to ±20 × amountScale. The
    /// second, delayed by half, eases it back to rest. With attackDelay 0.4, each half takes 0.2;
    /// the back offset of -0.1 is not scaled.
    /// </summary>
    protected void GenericFireAnimation(float amountScale = 1.0f, float durationScale = 1.0f)
    {
        LaunchAnimationTrigger("Attack");

        // Clearing first lets a new shot replace a recoil that is still running.
        ClearAnimationTweens();
        float magnitude = amountScale;
        Tweener a;
        float totalAttackDuration = attackDelay * durationScale;
        a = HOTween.To(Container,
            totalAttackDuration / 2f,
            new TweenParms().AutoKill(true).Ease(EaseType.Linear).Delay(0.0f).
                Prop("localPosition", defaultContainerPosition + new Vector3(0.1f * magnitude, 0.15f * magnitude, -0.1f)).
                Prop("localRotation", Quaternion.Euler(-30f * magnitude, 0f * magnitude, UnityEngine.Random.Range(
                    -20f * magnitude,
                    20f * magnitude)) * defaultContainerRotation)
                );
        animationTweens.Add(a);


        a =
            HOTween.To(Container,
                totalAttackDuration / 2f,
                new TweenParms().AutoKill(true).Ease(/*weird cubic curve*/ EaseType.EaseInOutBack).Delay(totalAttackDuration / 2f).
                    Prop("localPosition", defaultContainerPosition).
                    Prop("localRotation", defaultContainerRotation)
                );
        animationTweens.Add(a);
    }

    /// <summary>
    /// The kick takes 1/15 of the total and the return takes the rest, so with 0.6 the kick is 0.04
    /// and the return 0.56. The back offset is 0.5 × amountScale.
    /// </summary>
    protected void ShootGunFireAnimation(float amountScale = 1.0f, float durationScale = 1.0f)
    {
        PlayerActions.ShakeGlowReaction(2f);
        LaunchAnimationTrigger("Attack");
        ClearAnimationTweens();
        float magnitude = amountScale;
        
        float totalAttackDuration = attackDelay * durationScale;

        Tweener a;
        float firstStageDuration = totalAttackDuration / 15f;
        float secondStageDuration = totalAttackDuration - firstStageDuration;
        a = HOTween.To(Container,
            firstStageDuration,
            new TweenParms().AutoKill(true).Ease(EaseType.Linear).Delay(0.0f).
                Prop("localPosition", defaultContainerPosition + new Vector3( 0, 0, -0.5f*amountScale )).
                Prop("localRotation", Quaternion.Euler(3f*magnitude, 0f*magnitude, UnityEngine.Random.Range(-20f * magnitude, 20f * magnitude)) * defaultContainerRotation)
                );
        animationTweens.Add(a);


        a =
            HOTween.To(Container,
                secondStageDuration,
                new TweenParms().AutoKill(true).Ease(/*weird cubic curve*/ EaseType.EaseOutBack).Delay(firstStageDuration).
                    Prop("localPosition", defaultContainerPosition).
                    Prop("localRotation", defaultContainerRotation)
                );
        animationTweens.Add(a);
    }

    /// <summary>
    /// magnitude stays 1, so the rotation is not scaled by amountScale; only the back offset of
    /// -0.1 × amountScale and the split of 1/15 kick to 14/15 return follow the arguments.
    /// </summary>
    protected void MachineGunFireAnimation(float amountScale = 1.0f, float durationScale = 1.0f)
    {
        LaunchAnimationTrigger("Attack");
        ClearAnimationTweens();
        float magnitude = 1f;

        float totalAttackDuration = attackDelay * durationScale;

        Tweener a;
        float firstStageDuration = totalAttackDuration / 15f;
        float secondStageDuration = totalAttackDuration - firstStageDuration;
        a = HOTween.To(Container,
            firstStageDuration,
            new TweenParms().AutoKill(true).Ease(EaseType.Linear).Delay(0.0f).
                Prop("localPosition", defaultContainerPosition + new Vector3(0, UnityEngine.Random.Range(0f, 0.02f), -0.1f * amountScale)).
                Prop("localRotation", Quaternion.Euler(1f * magnitude, 0f * magnitude, UnityEngine.Random.Range(-5f * magnitude, 5f * magnitude)) * defaultContainerRotation)
                );
        animationTweens.Add(a);


        a =
            HOTween.To(Container,
                secondStageDuration,
                new TweenParms().AutoKill(true).Ease(/*weird cubic curve*/ EaseType.EaseInOutExpo).Delay(firstStageDuration).
                    Prop("localPosition", defaultContainerPosition).
                    Prop("localRotation", defaultContainerRotation)
                );
        animationTweens.Add(a);
    }

    void PlayReadyToShootSound() // helper method
    {
        // Runs attackDelay after a shot and stays silent if the gun was thrown in the meantime.
        if (state != WeaponState.Thrown)
            AudioManager.Instance.PlayClip(SFXReadyToShoot, null, 1f, AudioManager.Instance.mixerSfxEnvironment);
    }

    protected override void LaunchAttackAnimation()
    {
        GenericFireAnimation();
    }

    protected virtual void LaunchNoAmmoAnimation()
    {
        // A smaller, faster recoil for the dry fire: with attackDelay 0.4 it pitches -6°, rolls up
        // to ±4° and lasts 0.2 in total.
        GenericFireAnimation(0.2f, 0.5f);
    }

}
