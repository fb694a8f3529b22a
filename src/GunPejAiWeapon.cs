/*
 * Fires pooled bullets at a target point for an AI gun, but spawns each shot later. Attack checks
 * readiness and passes the target to SpawnBullet, which only stores the target and speed in the
 * deferred fields. Attack then plays sounds, resets the delay and alerts nearby AI. The bullet is
 * created only when UpdateDeferredBulletSpawn runs, so that method must be invoked after Attack or
 * the stored shot never appears. A second request made before that call overwrites the first.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class GunPejAiWeapon : PejAiWeapon
{
    public GameObject bulletPrefab;
    public GameObject muzzleFlashPrefab;
    public GameObject shootSfxPrefab;
    public GameObject shellDropSfxPrefab;
    public Transform bulletSpawnPoint;
    /// <summary>
    /// Pending shot state, written by DeferredBulletSpawn and consumed by
    /// UpdateDeferredBulletSpawn; a speed of -1 means the spawn falls back to projectileSpeed.
    /// </summary>
    protected Vector3 deferredBulletSpawnTarget = Vector3.zero;
    protected bool deferredBulletSpawn;
    protected float deferredBulletSpeed;

    /// <summary>
    ///Pe spawn przeniesiony na koniec updatu - jeżeli w przegladarce z jakiegos powodu update nie wywoluje sie w prawidłowej
    ///kolejnosci, przenoszenie pozycji kuli na koniec umozliwia jej sterowanie w przeglądarce.
    /// </summary>
    public virtual void UpdateDeferredBulletSpawn()
    {
        // The flag is cleared after spawning, so each stored request yields at most one bullet.
        if (deferredBulletSpawn)
        {
            SpawnBulletKurwaLate(deferredBulletSpawnTarget, deferredBulletSpeed, true);

            deferredBulletSpawn = false;
        }
    }

    private void DeferredBulletSpawn(Vector3 target, float speed = -1)
    {
        deferredBulletSpawn = true;
        deferredBulletSpawnTarget = target;
        deferredBulletSpeed = speed;

    }

    private void Awake()
    {
        VirtualPosition = new Vector3(-0.03877486f, 0.2355008f, -0.07063121f);
        PejAiPosition = new Vector3(-0.107f, 0.135f, -0.016f);

        Initialize();
    }

    void Start()
    {
    }

    public override void Attack(Vector3 target)
    {
        if (IsAttackReady())
        {
            SpawnBullet(target);

            ShootHappened = true;

            if (shootSfxPrefab != null)
            {
                AudioManager.Instance.PlaySound(shootSfxPrefab, transform.position, 0.4f);
                // The shell sound is only ever scheduled when a shoot sound is also set.
                if (shellDropSfxPrefab != null)
                    //hardcoded 0.8f dla każdego karabinu czy coś
                    Invoke("ShellDropSound", 0.8f);
            }

            ResetAttackDelay();
            BriraroAiManager.CURRENT.AlertInRadius(transform.position, 10f);
        }
    }



    void ShellDropSound()
    {
        // The shell sound is skipped when no play time is recorded for the shoot sound. It plays
        // only when that time is more than 2 s of real time in the past. For example, a recorded
        // 10.0 s with realtime 12.5 s plays it, and 11.5 s does not. Invoke waits in scaled time
        // while this check uses unscaled time.
        if (!AudioManager.Instance.lastPlayTime.ContainsKey(shootSfxPrefab)) return;
        if (AudioManager.Instance.lastPlayTime[shootSfxPrefab] + 2f < Time.realtimeSinceStartup)
            AudioManager.Instance.PlaySound(shellDropSfxPrefab, transform.position + new Vector3(0, -1, 0));
    }

    protected void SpawnBullet(Vector3 target)
    {

        // Only queues the shot; the omitted speed stays at -1, so the later spawn uses
        // projectileSpeed.
        DeferredBulletSpawn(target);
        return;
    }

    protected void SpawnBulletInDirection(Vector3 bulletVector, float speed = -1)
    {
        if (speed < 0)
            speed = projectileSpeed;
        // The target is the spawn point plus bulletVector. The direction is recomputed at spawn
        // time from the spawn point's position then, so a spawn point that has moved in between
        // shifts the aim.
        DeferredBulletSpawn(bulletSpawnPoint.position + bulletVector, speed);
    }

    /// <summary>
    /// Does the real spawn work: aims from the spawn point toward target, launches a pooled bullet
    /// and returns it, or returns null.
    /// </summary>
    protected GameObject SpawnBulletKurwaLate(Vector3 target, float speed = -1, bool muzzleFlash = true)
    {
        if (speed < 0)
            speed = projectileSpeed;
        Vector3 bulletVector = (target - bulletSpawnPoint.position).normalized;
        Quaternion rotation = Quaternion.LookRotation(bulletVector);

        // The pool can return null; then nothing is configured and null is returned.
        GameObject newBullet = PoolerScript.Instance.GetObject(bulletPrefab);

        if (newBullet != null)
        {
            newBullet.transform.position = bulletSpawnPoint.position;
            newBullet.transform.rotation = rotation;

            newBullet.GetComponent<Rigidbody>().freezeRotation = true;
            Bullet bullet = newBullet.GetComponent<Bullet>();
            Collider bulletCollider = newBullet.GetComponent<Collider>();

            newBullet.name = "EnemyBullet";
            newBullet.tag = "EnemyBullet";

            // Final speed is the base speed times the enemy bullet speed modifier, e.g. 40 x 0.5 =
            // 20.
            bullet.LaunchInDirectionWithSpeed(bulletVector, speed * GameplayModifiers.CURRENT.GetEnemyBulletSpeedModifier());
            bullet.SetParentWeaponId(this.gameObject);

            if (_bodyPart != null)
            {
                bullet.owner = _bodyPart.GetBody().controller;
            }
            // Keeps the bullet from colliding with this weapon's own collider.
            if (GetComponent<Collider>() != null)
            {
                Physics.IgnoreCollision(GetComponent<Collider>(), bulletCollider);
            }

            if (muzzleFlashPrefab != null && muzzleFlash)
            {
                StaticParticles.InstantiateParticles(muzzleFlashPrefab, bulletSpawnPoint.position, rotation);
            }

            /*uwaga potencja na syf! bullet prefab i player collider bedą sie generowały poza standardowym kodem w ResetGame. 
             Jezeli to spowoduje, ze player nie bedzie odpowiednio zarejestrowany w player collider, wystarczy to zmienic */
            PlayerActions.CURRENT.customCollider.RegisterBody(newBullet);

            // The bullet is activated only after it has been positioned, launched and registered,
            // and its collider is enabled last.
            newBullet.SetActive(true);

            bulletCollider.enabled = true;
        }
        return newBullet;

    }
}
