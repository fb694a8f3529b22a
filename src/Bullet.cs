/*
 * A pooled projectile that flies, reacts to what it hits, and then returns itself to the pool. A
 * spawner takes it out of the pool, which triggers OnPoolExit, and then calls
 * LaunchInDirectionWithSpeed. Update reveals the mesh after a delay, spins it, watches for sharp
 * turns, drives the pickup glow and enforces the lifetime. OnCollisionEnter and OnCollisionStay
 * store at most one Collision, and FixedUpdate passes it once to HandleCollision. HandleCollision
 * branches on glass, layer, gun pickup or another bullet. Each ending goes through DestroyBullet,
 * which unpins the trail and hands the object back to PoolerScript.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("SUPERHOT/Gun/Bullet")]
public class Bullet : MonoBehaviour, IPoolable
{
    [Header("Components")]
    public Collider BulletCollider;
    public Rigidbody BulletRigidbody;
    public MeshRenderer MeshRenderer;
    public AudioSource AudioSource;
	public RendererWrapper RendererWrapper;

    [Header("Particles")]
    public GameObject wallParticlesPrefab;
    public GameObject shotThroughParticlesPrefab;
    public GameObject sliceParticlesPrefab;
    public GameObject enemyImpactParticlesPrefab;
    public GameObject glassImpactParticlesPrefab;
    public float bulletShowDelay;
    private bool bulletShown;

    [Header("Parameters")]
    public float punchingPower = 8;

	public bool additionalContinousCheck = false;
	private float additionalCheckTime = 1.0f;

    public bool destroyOnEnemyHit = true;

    private float spawnTime;

	public int parentWeaponId = 0;

	private float pickupEffectIntensity = 0.0f;

	public BriraroAiController owner = null;

	int focusUniformHandle;

	[HideInInspector]
	public Gun Weapon;
	
	float rotationSpeed = 10000.0f;

	Quaternion preservedRotation = Quaternion.identity;
	Vector3 preservedVelocity = Vector3.zero;
	[HideInInspector]
	public int ShotId = -1;

	float lifeTime = 0.0f;
	const float totalLifeTime = 3.0f;

	Vector3 lastPosition = Vector3.zero;
	Vector3 lastForward = Vector3.forward;

    // Batch collision checks in FixedUpdate
    // Collision was being handled twice when OnCollisionEnter and Stay called
    private Collision lastColisionInfo = null;
    /// <summary>
    /// ConfigureBullet disables the collider and hides the mesh, and the collider is then
    /// re-enabled straight away. Registering the object with AudioManager is done only here, once
    /// per instance, not on each reuse from the pool. The focus shader property ID is cached so
    /// that Update does not look up "_Focus" by name every frame.
    /// </summary>
    protected virtual void Awake()
    {
        ConfigureBullet();
        BulletCollider.enabled = true;
        BulletRigidbody.collisionDetectionMode = CollisionDetectionMode.Continuous;
        BulletRigidbody.freezeRotation = true;

        AudioSource.velocityUpdateMode = AudioVelocityUpdateMode.Dynamic;
        AudioSource.dopplerLevel = 5.0f;
        AudioManager.Instance.Audios.Add(base.gameObject);

		lastForward = transform.forward;

		focusUniformHandle = Shader.PropertyToID("_Focus");
    }

    private void Update()
    {
        // Volume follows time scale: at timeScale 1 it is 0.3 + 0.5 = 0.8, and at 0.1 it falls to
        // 0.35, so the bullet stays faintly audible even in slow motion.
        BulletShowDelayCheck();
        AudioSource.volume = 0.3f + 0.5f * Time.timeScale; 

		// Rotate around own position, so that it rolls.
		if(BulletRigidbody.velocity != Vector3.zero)
		{
			// At 10000 degrees per second and a 0.016 s frame, the mesh turns about 160 degrees
			// per frame around the flight axis. Only the child renderer turns, because the
			// rigidbody's rotation is frozen.
			float anglesDelta = rotationSpeed * Time.deltaTime;

			MeshRenderer.transform.RotateAround(transform.position, transform.forward, anglesDelta);
		}

		Vector3 newForward = BulletRigidbody.velocity.normalized;

		// Trigger reaction if there has been too much change in direction of bullet
		if(Vector3.Angle(newForward, lastForward) > 1.0f)
		{
			RaycastHit hitHarder = new RaycastHit();
			Physics.SphereCast(new Ray(lastPosition, lastForward), 0.1f, out hitHarder, 1.8f);
			
			if(hitHarder.collider != null)
			{
				BriraroAiBodyPart bp = hitHarder.collider.gameObject.GetComponent<BriraroAiBodyPart>();
				if(bp != null)
				{
					bp.JumpedOnAttackReaction(lastForward, this);
				}
			}

			UnpinTrails();
			if(this.RendererWrapper != null && this.RendererWrapper.Renderer != null)
			{
		    	this.RendererWrapper.Renderer.enabled = false;
			}
		}

		// These are stored only after the check above, so next frame's comparison and cast use
		// this frame's position and heading.
		lastPosition = transform.position;
		lastForward = newForward;

		if(this.RendererWrapper != null)
		{		
			// A nonzero glow is pushed to the material every frame. Once it has faded to exactly
			// zero, the material is reset instead.
			if(pickupEffectIntensity != 0.0f)
			{
				this.RendererWrapper.material.SetFloat(focusUniformHandle, pickupEffectIntensity);
			}
			else
			{
		        this.RendererWrapper.material.Reset();
			}
		}

        // Fade-out runs every frame at 2 per second, so a caller of AvailablePickupEffectFadeIn (6
        // per second) gets a net rise of about 4 per second while it keeps calling.
        AvailablePickupEffectFadeOut();

		// lifeTime uses scaled delta time, so the 3 second limit stretches under slow motion.
		lifeTime += Time.deltaTime;
		if(lifeTime >= totalLifeTime)
		{
			DestroyBullet();
		}
    }

    public void LaunchInDirectionWithSpeed(Vector3 dir, float speed)
    {
        // preservedVelocity keeps the launch velocity so RestoreVelocity and HitShootThrough can
        // put it back after physics has changed it.
        BulletRigidbody.velocity = dir * speed;
		preservedRotation = Quaternion.LookRotation(dir);
		preservedVelocity = dir * speed;
		lastForward = transform.forward;

        GetComponent<PoolableObject>().StartRecording();
    }

	void OnCollisionEnter(Collision col)
    {
        // Only the first collision reported before the next FixedUpdate is kept. Enter and Stay
        // for the same contact therefore lead to a single HandleCollision call.
        if (lastColisionInfo == null)
		{
			lastColisionInfo = col;
		}
    }

	void OnCollisionStay(Collision col)
	{
		if (lastColisionInfo == null)
		{
			lastColisionInfo = col;
		}
	}

	void FixedUpdate()
	{
        // The stored collision is cleared after handling so the same contact is not processed
        // again on the next physics step.
        if (lastColisionInfo != null)
        {
            HandleCollision(lastColisionInfo);
            lastColisionInfo = null;
        }
	}

    protected void HandleCollision(Collision col)
    {
        if (col.collider == null)
        {
            return;
        }

		UnpinTrails();
		// Any impact alerts AI within 5 units. A bullet-on-bullet hit sends a second, stronger
		// alert further down.
		BriraroAiManager.CURRENT.AlertInRadius(transform.position, 5.0f, 0.05f, 2.0f);

        BreakGlass breakGlass = col.gameObject.GetComponent<BreakGlass>();
        if (breakGlass != null)
        {
			breakGlass.Break();
			// The scatter direction is the negated relative velocity of the collision.
			breakGlass.InitRadialScattering(transform.position, col.relativeVelocity * -1);

            SpawnCollisionParticles(glassImpactParticlesPrefab, col.contacts[0].normal);

            if (this.destroyOnEnemyHit)
            {
                Hit(col);
            }
            else
            {
                HitNoDestroy(col);
            }

            return;
        }

        // Collision between this bullet and that collider is ignored from now on, so the bullet
        // passes through. HitShootThrough then gives back its launch velocity.
        if (col.gameObject.layer == LayerMask.NameToLayer("ShootThroughEnvironment"))
        {
            Physics.IgnoreCollision(GetComponent<Collider>(), col.collider);

            HitShootThrough(col);

            return;
        }

        if (col.gameObject.layer == LayerMask.NameToLayer("Environment")
			|| col.gameObject.layer == LayerMask.NameToLayer("Default")
			|| col.gameObject.layer == LayerMask.NameToLayer("Smashers"))
        {
            SpawnCollisionParticles(wallParticlesPrefab, col.contacts[0].normal);

            Hit(col);

            return;
        }

        // Any collider not matched above ends the bullet at once. The pickup and bullet checks
        // below still run on the same collision data.
        UnpinTrails();
        DestroyBullet();

		if(col.gameObject.GetComponent<GunPickup>() != null)
		{
			GunPickup wp = col.gameObject.GetComponent<GunPickup>();
			wp.Shatter();
			wp.StunEnemiesAround(wp.transform.position, 3.0f);
			Shatter(col.contacts[0].normal, true);
		}
		else
		{
			Bullet b = col.gameObject.GetComponent<Bullet>();
			// CanCollide is asked of the other bullet about this one. Bullets sharing a nonzero
			// parentWeaponId do not destroy each other.
			if(b != null && b.CanCollide(this))
			{
				// Both bullets are moved to the contact point so the fragments and particles
				// appear where they met.
				b.transform.position = transform.position = col.contacts[0].point;
				Vector3 newVelocity = col.relativeVelocity;
				
				SliceInHalf(newVelocity.normalized, 0f, false);
				Hit(col);

				if(AchievementManager.Instance != null)
				{
					AchievementManager.Instance.WeaponAchievement.BulletDestroyed();
				}
			    BriraroAiManager.CURRENT.AlertInRadius(transform.position, 5.0f, 0.2f, 5.0f);
			}
		}
    }

    protected void ConfigureBullet()
    {
        spawnTime = Time.time;
        MeshRenderer.enabled = false;
        BulletCollider.enabled = false;
    }

	/// <summary>
	/// Kinematic bodies are skipped; pooled bullets are made kinematic in OnPoolEnter.
	/// </summary>
	public void RestoreVelocity()
	{
		if(BulletRigidbody != null && !BulletRigidbody.isKinematic)
		{
        	BulletRigidbody.velocity = preservedVelocity;
		}
	}

	public Vector3 GetPreservedVelocity()
	{
		return preservedVelocity;
	}

    public virtual void Hit(Collision collision)
    {
		MeshRenderer.enabled = false;

        // The struck body gets an impulse along the bullet's heading at the contact point; with
        // punchingPower 8 that is a push of 8 units.
        Rigidbody rigidbody = collision.gameObject.GetComponent<Rigidbody>();
		if(rigidbody != null)
		{
			rigidbody.AddForceAtPosition(BulletRigidbody.velocity.normalized
				* punchingPower, collision.contacts[0].point, ForceMode.Impulse);
		}

		AudioManager.Instance.PlaySound(AudioManager.AudioClipsGameObjects
			["Sounds/bullet_hit_wall"], transform.position, 0.0f,
			128);

		UnpinTrails();

        DestroyBullet();
    }
	
    public virtual void HitNoDestroy(Collision collision)
    {
        Rigidbody rigidbody = collision.gameObject.GetComponent<Rigidbody>();
		if(rigidbody != null)
		{
			rigidbody.AddForceAtPosition(BulletRigidbody.velocity.normalized
				* punchingPower, collision.contacts[0].point, ForceMode.Impulse);
		}

		AudioManager.Instance.PlayClip(AudioManager.AudioClips
			["Sounds/bullet_hit_wall"], transform.position, 1f,
			AudioManager.Instance.mixerSfxEnvironment,
			128, false, false, true);

        // for bullets which dont destroy on environment hit, it would only checked once, 
        // and then bullets will keep flighting through wall in slo-mo as velocity is set to zero when collding wall.
        // so I just restore the velocity once they hit environment.
		RestoreVelocity();
    }

	public void popParticle(Vector3 dir)
	{
		SpawnCollisionParticles(wallParticlesPrefab, dir);
	}

	private void UnpinTrails()
	{
		if(Trail != null)
		{
			Trail.Unpin();
		}
	}

    public virtual void HitShootThrough(Collision collision)
    {
        // Velocity is reset to the launch value so a shoot-through surface does not slow or
        // deflect the bullet.
        ContactPoint contactPoint = collision.contacts[0];
		BulletRigidbody.velocity = preservedVelocity;

		AudioManager.Instance.PlayClip(AudioManager.AudioClips
			["Sounds/Source/bullet_hit_wall"], transform.position, 1f,
			AudioManager.Instance.mixerSfxEnvironment,
			128, false, false, true);
		
        SpawnCollisionParticles(shotThroughParticlesPrefab, contactPoint.normal);
    }

    public void Shatter(Vector3 direction, bool spawnParticles)
    {
        if (spawnParticles)
        {
            SpawnCollisionParticles(sliceParticlesPrefab, direction);
        }

        DestroyBullet();
    }

    /// <summary>
    /// Every ending path comes here. The trail is unpinned before the object is pooled.
    /// </summary>
    public virtual void DestroyBullet()
    {
		UnpinTrails();
        PoolerScript.Instance.PoolObject(gameObject);
    }

    public void SliceInHalf(Vector3 normal, float angle = 0f, bool slice = true)
    {
        GameObject sound = null;

        sound = AudioManager.AudioClipsGameObjects["Sounds/swordsliceAudio"];

        AudioManager.Instance.PlaySound(sound, gameObject.transform.position, 
			0.0f, 128);

        // Fragment velocities below are built from this value.
        Vector3 vel = GetComponent<Rigidbody>().velocity * 0.04f;
		vel = Vector3.zero;

        List<GameObject> fragments = StaticParticles.CURRENT.InstantiateBulletFragments(transform);

		pickupEffectIntensity = 0.0f;

        // The fragment direction is the given normal rotated around world Z by a random 0–90
        // degrees plus the angle argument.
        Vector3 fragmentDir = Quaternion.AngleAxis(UnityEngine.Random.Range(0.0f, 90.0f) + angle, Vector3.forward) * normal;

        int i = 1;
        foreach (GameObject fragment in fragments)
        {
            if (slice)
            {
                Vector3 angularModdifier = Vector3.zero;
                fragment.GetComponent<Rigidbody>().velocity = fragmentDir * 1.5f * i + angularModdifier + vel;

                angularModdifier = new Vector3(-angularModdifier.x, angularModdifier.y, angularModdifier.z);
                fragment.GetComponent<Rigidbody>().angularVelocity = -angularModdifier * 10;

                // Flipping i's sign sends alternate fragments in opposite directions: the first
                // moves at +1.5 times fragmentDir, the second at -1.5 times.
                i = -i;
            }
            else
            {
                // When not slicing, for example in a bullet-on-bullet hit, each fragment flies in
                // a random direction at 5–10 units per second and spins at 50–100 radians per
                // second.
                fragment.GetComponent<Rigidbody>().velocity = UnityEngine.Random.onUnitSphere * UnityEngine.Random.Range(5f, 10f);
                fragment.GetComponent<Rigidbody>().angularVelocity = UnityEngine.Random.onUnitSphere * UnityEngine.Random.Range(50f, 100f); 
            }
        }

		StaticParticles.InstantiateParticles(
			sliceParticlesPrefab, transform.position, default(Quaternion), 
			Folders.Particles);

        DestroyBullet();
    }

    // Plugs the LookRotation bug. 
    // if direction == new vector3(0,0,0) the rotation causes issues.
    // in this case , the particle will spawn vertically.
    private void SpawnCollisionParticles(GameObject particlesPrefab, Vector3 direction)
    {
        if (particlesPrefab == null)
            return;

        // The spawn point sits 0.01 units back along the direction, and the particles' up axis is
        // turned to face that direction.
        Quaternion rotation = Quaternion.FromToRotation(Vector3.up, direction);
        StaticParticles.InstantiateParticles(
			particlesPrefab, 
			transform.position - direction * 0.01f,
			rotation, 
			null);
    }

	public void SetParentWeaponId(GameObject parentWeapon)
	{
		// The instance ID of the firing weapon's GameObject tags the bullet, so bullets from the
		// same weapon can be recognised by CanCollide.
		parentWeaponId = parentWeapon.GetInstanceID();
	}

	private bool CanCollide(Bullet b)
	{
		// Returns true if the two weapon IDs differ, or if this bullet's ID is 0. Pooled bullets
		// carry -2 and freshly spawned ones -1 until SetParentWeaponId is called.
		return b.parentWeaponId != parentWeaponId || parentWeaponId == 0;
	}
	
	public void AlterDirection()
	{
		Vector3 origVelocity = BulletRigidbody.velocity;
		float origSpeed = origVelocity.magnitude;

		// A random offset of length speed/6 is added and the result is scaled back to the original
		// speed. The direction changes by at most about 9.6 degrees, since asin(1/6) is about 9.6,
		// while the speed stays the same.
		BulletRigidbody.velocity = (origVelocity + UnityEngine.Random.onUnitSphere * origSpeed / 6).normalized * origSpeed;
	}

	public void DelayBulletAndTrailAppearance()
	{
		// About 1 frame at 60 fps
		bulletShowDelay = 0.016f;
		trailSpawnDelay = 0.016f;
	}

	[Header("Trails")]
	public TrailSocket Trail;
	public bool showTrail = true;
	public float trailSpawnDelay;
	bool trailEnabled = false;
	/// <summary>
	/// Shows the trail once, the first time the time since spawn reaches trailSpawnDelay.
	/// trailEnabled is set even when showTrail is false, so the check stops after that.
	/// </summary>
	private void TrailSpawnDelayCheck()
	{
		if(trailEnabled) return;
		if(Time.time - spawnTime >= trailSpawnDelay)
		{
			trailEnabled = true;
			if(showTrail)
			{
				Trail.gameObject.SetActive(true);
			}
		}
	}

	void BulletShowDelayCheck()
	{
		if(bulletShown) return;
		// A bullet object named "EnemyBullet" always appears with no delay, whatever
		// bulletShowDelay holds.
		if(gameObject.name=="EnemyBullet")
		{//Legacy code
			bulletShowDelay = 0.0f;
		}
		// The mesh is revealed once, the first time scaled time since spawn reaches the delay.
		if(Time.time - spawnTime >= bulletShowDelay)
		{
			bulletShown = true;
			MeshRenderer.enabled = true;
		}
	}

	public void AvailablePickupEffectFadeIn()
	{
		// Uses unscaled time, so the glow rises at the same pace in slow motion. It is clamped to
		// 1.
		pickupEffectIntensity += Time.unscaledDeltaTime * 6.0f;
		if(pickupEffectIntensity > 1.0f)
		{
			pickupEffectIntensity = 1.0f;
		}
	}

	public void AvailablePickupEffectFadeOut()
	{
		pickupEffectIntensity -= Time.unscaledDeltaTime * 2.0f;
		if(pickupEffectIntensity < 0.0f)
		{
			pickupEffectIntensity = 0.0f;
		}
	}

    #region IPoolable

    /// <summary>
    /// Shuts off rendering, audio, collision and simulation while the bullet waits in the pool. The
    /// -2 weapon ID differs from the -1 used for fresh bullets.
    /// </summary>
    public void OnPoolEnter()
    {
        enabled = false;
        MeshRenderer.enabled = false;
        AudioSource.Stop();
        AudioSource.enabled = false;
        BulletCollider.enabled = false;
        BulletRigidbody.collisionDetectionMode = CollisionDetectionMode.ContinuousSpeculative;
        BulletRigidbody.isKinematic = true;
        BulletRigidbody.detectCollisions = false;

        parentWeaponId = -2;
    }

    /// <summary>
    /// Restores physics and audio but leaves the mesh hidden, so BulletShowDelayCheck reveals it
    /// after the delay. Resetting spawnTime, lifeTime, the shown and trail flags and any stored
    /// collision makes each reuse start like a new bullet.
    /// </summary>
    public void OnPoolExit()
    {
        enabled = true;
        MeshRenderer.enabled = false;
        AudioSource.enabled = true;
        AudioSource.Play();
        BulletCollider.enabled = true;
        BulletRigidbody.isKinematic = false;
        BulletRigidbody.detectCollisions = true;
        BulletRigidbody.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;

        parentWeaponId = -1;

        lastColisionInfo = null;

        trailEnabled = false;
        bulletShown = false;
        spawnTime = Time.time;

        lifeTime = 0.0f;
    }

    public bool IsReady()
    {
        // The pool treats any inactive bullet as free to hand out.
        return !gameObject.activeSelf;
    }
    #endregion IPoolable
}
