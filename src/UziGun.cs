/*
 * Runs a timed burst of automatic fire for as long as ammo lasts. A call to Attack, made only
 * while no burst is running and the weapon has not been thrown, records the attack time, requests
 * a time shift and calls Fire. Fire stores the layer mask and starts the burst by stamping
 * lastSeriesStart, or calls ThrowNoAmmo when the magazine is empty. Update then keeps firing
 * through ShootBulletsLol every attackDelay seconds while the burst lasts, holding time slowed.
 * Once the burst ends, Update restores the time values.
 */
using UnityEngine;
using System;

public class UziGun : Gun
{
    public float seriesLength = 5f;
    /// <summary>
    /// Starting far in the past makes Time.time minus this value exceed seriesLength, so no burst
    /// runs until Fire stamps it.
    /// </summary>
    float lastSeriesStart = -1000f;
    /// <summary>
    /// Stays true for every frame of a running burst, which makes Attack ignore new presses until
    /// the burst ends.
    /// </summary>
    bool attacking = false;
    LayerMask mask;

    protected override void Update()
    {
        base.Update();

        // series not yet finished, keep shooting
        if (Time.time - lastSeriesStart < seriesLength)
        {
            attackTimeShifter.CurrentTimeModifier = 0.1f;
            TimeControl.forcedTimeScale = 0.3f;

            // With attackDelay 0.5 and seriesLength 5, this gives about ten shots per burst.
            if (Time.time - lastAttackTime > attackDelay)
            {
                if (ammoCount != 0)
                {
                    ShootBulletsLol();
                    lastAttackTime = Time.time;
                }
                else
                {
                    // Pushing the start 10000 seconds back makes the elapsed time exceed
                    // seriesLength on the next frame, so an empty magazine ends the burst through
                    // the else branch.
                    lastSeriesStart -= 10000f;
                }

            }

            attacking = true;
        }
        else
        {
            TimeControl.forcedTimeScale = -1f;
            attacking = false;
            attackTimeShifter.CurrentTimeModifier = 0f;
        }
    }

    protected override void Fire(Ray ray, LayerMask mask, Gun weapon = null)
    {
        if (ammoCount > 0)
        {
            lastSeriesStart = Time.time;
        }
        else
        {
            ThrowNoAmmo();
        }

        // The stored mask is used later by ShootBulletsLol, which runs outside this call.
        this.mask = mask;
    }

    public override void Attack(Ray ray, LayerMask mask)
    {
        if (state != WeaponState.Thrown && !attacking)
        {
            lastAttackTime = Time.time;
            TimeControl.GetNewSimplifiedTimeShifter(attackTimeShiftDurationAmount.x, attackTimeShiftDurationAmount.y);
            Fire(ray, mask, this);
        }
    }

    void ShootBulletsLol()
    {
        if (ammoCount > 0)
        {
            LaunchAnimationTrigger("Attack");
            Ray cameraRay = CameraManager.Instance.GetCrosshairRay();

			Vector3 aimPoint = GetTargetPoint(cameraRay, mask);
            Vector3 dir = aimPoint - GetVirtualMuzzlePosition();
            // insideUnitSphere / 40 adds an offset of length at most 0.025 to the unit aim
            // direction, and the sum is then normalized again.
            dir = dir.normalized + UnityEngine.Random.insideUnitSphere / 40;
			Vector3 finalAimPoint = dir.normalized;

			SpawnPooledBullet(finalAimPoint, bulletPrefab, false);
            ammoCount--;


			SpawnMuzzleFlash();
			AudioManager.Instance.PlayClip (SFXAttack, null, 1, AudioManager.Instance.mixerGunshots, 128, false, false);
		}
        else
        {
            // Update calls this whenever ammoCount is nonzero, so this branch runs only for a
            // negative count.
            Throw();
        }
    }
}
