/*
 * A test weapon that fires a bullet every fireDelay seconds at target, or straight ahead, with
 * random jitter.
 */
using UnityEngine;

public class TestBulletSpawner : GunPejAiWeapon
{
	private Transform muzzle;

	protected Transform bulletFolder;

	public float fireDelay = 0.2f,
	             bulletForce = 1.05f,
	             randomAmount = 0.1f,
	             destroyDelay = 3,
	             activationDelay = 0;
	/// <summary>
	/// Firing stops only when ammo equals 0, so a negative start never counts down to zero and
	/// fires without limit.
	/// </summary>
	public int ammo = -1;

	private float lastShotTime = 0;

	public GameObject target;

    [SerializeField]
    protected AudioClip SFXAttack;

    public new void Awake()
	{
		muzzle = gameObject.transform;
		// Awake requires a scene object named Bullets.
		bulletFolder = GameObject.Find("Bullets").transform;

		// Setting lastShotTime into the future holds the first shot back by activationDelay.
		lastShotTime = Time.time + activationDelay;

	    Initialize();
	}

	public new void Update()
	{
		if (Time.time - lastShotTime > fireDelay && ammo != 0)
		{
			lastShotTime = Time.time;

			ammo--;

			Vector3 dir;
			// The jitter vector always has length randomAmount, in a random direction.
			var random = Random.insideUnitSphere.normalized * randomAmount;

			if (target != null)
			{
				dir = (target.transform.position + random - gameObject.transform.position).normalized;
			}
			else
			{
				dir = (transform.forward + random).normalized;
			}

			Quaternion.LookRotation(dir);

			// The bullet is spawned one unit from the spawner along dir.
			SpawnBullet(transform.position + dir);
		    ResetAttackDelay();
		}
	}

    private void LateUpdate()
    {
        UpdateDeferredBulletSpawn();
    }
}
