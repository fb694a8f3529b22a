/*
 * Explosive driven by a three-state machine polled in Update. Armed counts timer up to countdown
 * and then calls Explode. Exploding grows a radius at radiusSpeed per second until targetRadius,
 * then destroys the object. While the radius is still inside effectiveRadius, colliders within
 * targetRadius are scanned, pushed and, where possible, shattered. Explode spawns the blastwave,
 * sound, camera reaction and particles once; an object carrying HandGrenade hands off to it
 * instead.
 */
using UnityEngine;
using System.Collections.Generic;


public class Explosive : MonoBehaviour
{

    [SerializeField]
    protected float explosionPower = 200;
    [SerializeField]
    protected float targetRadius = 12;
    [SerializeField]
    protected float effectiveRadius = 8; // health area
    [SerializeField]
    protected float radiusSpeed = 20; //default was 20
    /// <summary>
    /// Measured in radius units, not seconds, because processingLimiter grows by the same amount as
    /// currentRadius.
    /// </summary>
    private float processingDelay = 0.03f;
    [SerializeField]
    public float countdown = 1f;

    public ExplosiveState state;
    [SerializeField]
    protected bool armOnInstantiate = false;
    private float currentRadius = 0;
    private float processingLimiter = 0;
    public float timer = 0f;

    public AudioClip explosionSound;
    public GameObject particlesPrefab;
    public GameObject blastwavePrefab;
    private GameObject blastwaveInstance;

    public GameObject player = null;

    // for debug purposes
    private GameObject debugSphere;

    protected virtual void Start()
    {
        if (armOnInstantiate)
            state = ExplosiveState.Armed;

        player = GameObject.FindWithTag("Player");
        // Replaces any inspector-assigned clip.
        explosionSound = AudioManager.AudioClips["Sounds/Source/explosionAudio"];
    }

    protected virtual void Update()
    {
        switch (state)
        {
            case ExplosiveState.Armed: Countdown(); break;
            case ExplosiveState.Exploding: ProcessExplosion(); break;
            case ExplosiveState.Ended: break;
        }
    }

    public virtual void Arm()
    {
        state = ExplosiveState.Armed;
    }


    public virtual void Explode()
    {
        // The state check keeps a second call from spawning another blastwave or sound.
        if (state != ExplosiveState.Exploding)
        {
            if (gameObject.GetComponent<GunPickup>() != null)
                gameObject.GetComponent<GunPickup>().MakeUnpickable();
            if (gameObject.GetComponent<HandGrenade>() != null)
            {
                gameObject.GetComponent<HandGrenade>().ThrowArmed();
            }
            else
            { 
                state = ExplosiveState.Exploding;
                blastwaveInstance = Instantiate(blastwavePrefab, transform.position, transform.rotation) as GameObject;
                // Freezing position keeps the explosion centre fixed, since later steps read it
                // from transform.position.
                GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePosition;
                AudioManager.Instance.PlayClip(explosionSound, null, 1, AudioManager.Instance.mixerSfxEnvironment, 128);
                GameObject.FindWithTag("Player").GetComponent<PlayerActions>().ShakeGlowReaction(transform.position, 100f, 0, 1);
                if (particlesPrefab != null)
                {
                    GameObject particles = Instantiate(particlesPrefab, transform.position, transform.rotation) as GameObject;
                    if (particles != null)
                    {
                        particles.transform.parent = Folders.Particles;
                        // Particles outlive the explosive and are removed after 5 s.
                        Destroy(particles, 5);
                    }
                }
            }
        }
    }

    private void SpawnDecalInDirection(Vector3 pos, Vector3 dir, float radius)
    {
        // attempting to make a larger block on top of minimum area
        var hits = Physics.RaycastAll(pos - dir * 0, dir, radius);

        // shoot a ray into dir, find min(radius, raydist) and make the block
        if (hits.Length > 0)
        {
            // Only a static first hit closer than radius gets a concrete decal.
            if (hits[0].transform.gameObject.isStatic && hits[0].distance < radius)
            {
                StaticDecals.SpawnRemoteDecal("Concrete", 
                    hits[0].point, hits[0].normal, hits[0].point - transform.position, 
                    new Vector3(1.6f, 16, 1.6f), 0.5f);
            } 
        }
    }

    /// <summary>
    /// Spreads points in a golden-angle spiral: y steps evenly from near -1 to near 1, and each
    /// point turns by π(3-√5) around the vertical axis. For example, 4 points have y at -0.75,
    /// -0.25, 0.25 and 0.75. Exact duplicates are dropped.
    /// </summary>
    public Vector3[] UniformPointsOnSphere(float numberOfPoints)
    {
        List<Vector3> vecArr = new List<Vector3>();
        var inc = Mathf.PI*(3 - Mathf.Sqrt(5));
        var off = 2.0f/(numberOfPoints);
        for (var k = 0; k < numberOfPoints; k++)
        {
            var y = k*off - 1 + (off/2.0f);
            var r = Mathf.Sqrt(1 - y*y);
            var phi = k*inc;
            var v = new Vector3(Mathf.Cos(phi)*r, y, Mathf.Sin(phi)*r);
            if (!vecArr.Contains(v))
                vecArr.Add(v);
        }
        return vecArr.ToArray();
    }

    // Each Explosive instance behaviour destroys itself
    protected virtual void Countdown()
    {
        // Countdown sets Exploding itself, so the state changes even when Explode handed off to a
        // HandGrenade.
        if (timer > countdown)
        {
            Explode();
            state = ExplosiveState.Exploding;
        }
        else
        {
            timer += Time.deltaTime;
        }
    }

    protected virtual void ProcessExplosion()
    {
        if (currentRadius < targetRadius)
        {
            // With the defaults, the radius reaches 12 after 12/20 = 0.6 s and stays inside
            // effectiveRadius 8 for the first 0.4 s.
            float currentDelta = Time.deltaTime * radiusSpeed;
            currentRadius += currentDelta;
            processingLimiter += currentDelta;
            if (blastwaveInstance != null)
            {
                blastwaveInstance.transform.localScale = new Vector3(targetRadius, targetRadius, targetRadius);
                blastwaveInstance.GetComponent<Renderer>().material.SetFloat("_Alpha", targetRadius);
            }
        }
        else
        {
            // explosive instance destroys itself
            Destroy(gameObject);
            if (blastwaveInstance != null)
                Destroy(blastwaveInstance);
        }

        // At the default 0.03, any frame that grows the radius by 0.03 or more triggers a scan,
        // for example 20/60 ≈ 0.33 at 60 fps.
        if (currentRadius < effectiveRadius && processingLimiter >= processingDelay)
        {
            processingLimiter = 0;
            EnvironmentInteraction();
        }
    }

    private void Shred(Collider col)
    {
        float probability = 1.0f;
        // Only physical (rigidbody) objects are shredded
        if (col.gameObject.GetComponent<Rigidbody>() != null && UnityEngine.Random.value <= probability)
        {
             // Force depends on the target. With explosionPower 200, ordinary rigidbodies get 60
             // with upward modifier 1.05, those on the DeadEnemies layer get 400 with 0.55, glass
             // gets 0.08, and "Special" objects get none. The else belongs to the layer check.
             if (!(col.gameObject.tag == "Glass" || col.gameObject.tag == "Special"))
                 if (col.gameObject.layer != LayerMask.NameToLayer("DeadEnemies"))
                     col.gameObject.GetComponent<Rigidbody>().AddExplosionForce(explosionPower*0.3f / probability, transform.position, targetRadius, 1.05f, ForceMode.Force);
                 else
                     col.gameObject.GetComponent<Rigidbody>().AddExplosionForce(explosionPower*2 / probability, transform.position, targetRadius, (float)0.55, ForceMode.Force);
             if (col.gameObject.tag == "Glass")
                 col.gameObject.GetComponent<Rigidbody>().AddExplosionForce(explosionPower/2500f / probability, transform.position, targetRadius, 0.75f, ForceMode.Force);

        }
            GameObject obj = col.gameObject;

            // Shattering needs no rigidbody; it is queued through ShatterableScheduler rather than
            // done here.
            if (UnityEngine.Random.value > 0 && currentRadius < effectiveRadius)
            {
                // Shatter (no force) every gameobject with Shatterable script
                Shatterable s = obj.GetComponent<Shatterable>();
                if (s != null)
                    ShatterableScheduler.Add(new ShatterOrder().ShatterNoForce(s));

                // Shatter glass
                BreakGlass g = obj.GetComponent<BreakGlass>();
                if (g != null)
                    ShatterableScheduler.Add(new ShatterOrder().ShatterGlass(g, transform.position));
            }
    }

    private void PlayerInteraction()
    {
        if (player == null)
            return;
        float distPlayer = (player.transform.position - transform.position).magnitude;
        if (distPlayer < targetRadius)
        {
            // The player is killed only within effectiveRadius, only when targetRadius is below
            // effectiveRadius, and only when not already dying.
            if (distPlayer < effectiveRadius && targetRadius < effectiveRadius && PlayerActions.CURRENT.state != PlayerState.Dying)
            {
                player.GetComponent<PlayerActions>().Kill(transform.position, false);
            }
        }
    }

    protected virtual void EnvironmentInteraction()
    {
        // The sphere uses targetRadius, so objects beyond the current blast front are reached too.
        Collider[] cols = Physics.OverlapSphere(transform.position, targetRadius);
        foreach (Collider col in cols)
        {
            Shred(col);
        }
    }
}
