/*
 * Pre-builds a hidden set of fragments for this object and swaps them in once hit points run out,
 * pushing them for explosionTime seconds. Awake either clones shatteredObjectPrototype as the
 * fragment set or slices the mesh itself. It keeps the object on the NoCollision layer until the
 * fragments are ready, and both paths leave state at Ready. Hit lowers hitPoints, and at zero or
 * below a Shatter method records the scatter type and calls ShatterInternal. ShatterInternal hides
 * the intact object, shows the fragments, spawns particles and sound, and sets Exploding.
 * FixedUpdate then runs the matching Process method each physics step until that method sets
 * Finished.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Random = UnityEngine.Random;


public class Shatterable : MonoBehaviour
{
    public int desiredCutAttempts = 100; //How many times to slice the shattered object
    public int desiredFragmentCount = 20; //How many shards the object should break into

    /// <summary>
    /// Drives FixedUpdate: Preparing slices incrementally, Exploding applies forces, and Finished
    /// does nothing.
    /// </summary>
    public CachedExplosionState state;

    ShatterScatterType scatterType;

    public GameObject shatteredObjectPrototype;
    /// <summary>
    /// Child object holding all fragments; it stays inactive until ShatterInternal activates it.
    /// </summary>
    GameObject cachedFragments;

    public bool useTrigger = true;


    float TimeExploded;

    List<GameObject> fragmentList;

    public bool forceSynchronous;

    /// <summary>
    /// Slices done so far by PrepareCachedFragmentsParallel, compared against desiredCutAttempts.
    /// </summary>
    int cutAttempts;

    public int hitPoints = 1;
    /// <summary>
    /// Regeneration cap, taken from the inspector value of hitPoints in Awake.
    /// </summary>
    int maxHitPoints;

    public float regenerationSpeed = 0.5f;

    /// <summary>
    /// Original layer, restored when the fragments are ready; until then the object sits on
    /// NoCollision.
    /// </summary>
    int savedLayer;
    float lastRegen = 0f;

    /// <summary>
    /// Cleared by ShatterNoForce; only ProcessExplosionPlane checks it.
    /// </summary>
    private bool applyExplosionForce = true;

    /// <summary>
    /// Set by ShatterExplosion; ProcessExplosionCenter then moves TimeExploded back so that the
    /// following step ends the explosion.
    /// </summary>
    bool applyForceOnlyOnce = false;

    public AudioClip shatterSound;
    public GameObject particlesTrailingPrefab;
    public GameObject particlesImpactPrefab;

    public float explosionTime = 0.03f;

    /// <summary>
    /// Static, so every instance shares it: the maximum number of slice operations per FixedUpdate
    /// on the incremental path.
    /// </summary>
    public static int cutsPerFrame = 100;

    private Vector3 shatterCenter;
    private Vector3 shatterDirection;
    private Plane shatterPlane;

    private int counter;
    
    void Awake()
    {

        // With shattering off, Awake stops before any fragments are built, and FixedUpdate no
        // longer runs.
        if (!MainDebug.isShatteringActive)
        {
            enabled = false;
            return;
        }

        savedLayer = gameObject.layer;
        gameObject.layer = LayerMask.NameToLayer("NoCollision");

        maxHitPoints = hitPoints;

        if (particlesImpactPrefab == null)
        {
            particlesImpactPrefab = Resources.Load("Particle Emitters/shatterableImpactParticles") as GameObject;
        }

        if (particlesTrailingPrefab == null)
        {
            particlesTrailingPrefab = Resources.Load("Particle Emitters/shatterableTrailingParticles") as GameObject;
        }

        if (shatterSound == null)
        {
            shatterSound = AudioManager.AudioClips["Sounds/Source/particle1"];
        }




        state = CachedExplosionState.Preparing;

        if (shatteredObjectPrototype == null)
        {
            cachedFragments = new GameObject();
            cachedFragments.name = "cachedFragments";
        }
        else
        {
            // A prototype skips slicing entirely: its clone is the fragment set, scaled to match
            // this object, and the object is ready at once.
            cachedFragments = Instantiate(shatteredObjectPrototype) as GameObject;
            cachedFragments.name = "cachedFragments";

            state = CachedExplosionState.Ready;
            gameObject.layer = savedLayer;
            cachedFragments.transform.localScale = transform.localScale;
        }

        cachedFragments.transform.parent = gameObject.transform;
        cachedFragments.transform.position = gameObject.transform.position;

        if (shatteredObjectPrototype == null)
        {
            // Slices synchronously inside Awake, running desiredCutAttempts full passes before the
            // object leaves NoCollision.
            PrepareCachedFragments();
        }

        cachedFragments.SetActive(false);
    }


    void FixedUpdate()
    {

        switch (state)
        {
            case CachedExplosionState.Preparing:
                PrepareCachedFragmentsParallel();
                break;

            case CachedExplosionState.Exploding:

                counter++;
                
                if (scatterType == ShatterScatterType.Radial)
                {

                    ProcessExplosionCenter();
                }

                else if (scatterType == ShatterScatterType.Planar)
                {
                    ProcessExplosionPlane();
                }

                else if (scatterType == ShatterScatterType.Explosion)
                {
                    // The Explosion type reuses the radial routine with 1000 times the force, so
                    // each fragment gets 100 * 1000 = 100000.
                    ProcessExplosionCenter(1000);
                }

                else if (scatterType == ShatterScatterType.None)
                {
                    ProcessExplosionNone();

                }
                    break;

            case CachedExplosionState.Finished:
                break;

            default:
                break;
        }

        // Regeneration runs in every state: one point per regenerationSpeed seconds, capped at
        // maxHitPoints. Example: with a maximum of 3 and 0.5 s, a shatterable hit down to 1 is
        // back to 3 after about 1 s.
        if (Time.time - lastRegen > regenerationSpeed)
        {
            hitPoints++;
            if (hitPoints > maxHitPoints)
            {
                hitPoints = maxHitPoints;
            }
            lastRegen = Time.time;
        }

    }

    void OnTriggerEnter(Collider col)
    {
        // useTrigger decides which callback counts hits: trigger entries here, or collisions in
        // OnCollisionEnter, never both.
        if (!useTrigger)
        {
            return;
        }

        // Bullets pass their travel direction, which lets ShatterInternal orient impact particles;
        // melee hits pass none, so no impact particles spawn.
        if (col.gameObject.GetComponent<Bullet>() != null)
        {
            Debug.Log("shatterable trigger enter");
            col.gameObject.GetComponent<Bullet>().AlterDirection();
            Hit(col.transform.position, col.GetComponent < Rigidbody > ().velocity.normalized);
        } else if (col.gameObject.GetComponent<MeleeWeaponHitbox>() != null)
        {
            Hit(col.transform.position);
        }
    }

    void OnCollisionEnter(Collision col)
    {

        if (useTrigger)
        {
            return;
        }

        // In this path bullets pass no direction and melee hitboxes pass their velocity direction,
        // using the first contact point as the hit centre.
        if (col.gameObject.GetComponent<Bullet>() != null)
        {
            Debug.Log("shatterable collision enter");
            Hit(col.contacts[0].point);
        } else if (col.gameObject.GetComponent<MeleeWeaponHitbox>() != null)
        {
            Hit(col.contacts[0].point, col.gameObject.GetComponent<Rigidbody>().velocity.normalized);
        }


    }

    void PrepareCachedFragments()
    {
        if (state == CachedExplosionState.Preparing)
        {
            fragmentList = new List<GameObject>();

            // Retries until the first slice gives at least one fragment.
            while (fragmentList == null || fragmentList.Count == 0)
            {
                fragmentList = Cutinator.Slice(gameObject, 0.0f, false);
            }
            // Each pass cuts all fragments through the object's position along a new random
            // normal.
            for (int i = 0; i < desiredCutAttempts; i++)
            {
                fragmentList = CutAllItemsInList(fragmentList, gameObject.transform.position, Random.insideUnitSphere);
            }

            gameObject.layer = savedLayer;
            state = CachedExplosionState.Ready;

        }
    }

    private List<GameObject> CutAllItemsInList(List<GameObject> list, Vector3 pos, Vector3 norm)
    {
        for (int i = 0; i < list.Count; i++)
        {
            int toCut = i;

            List<GameObject> tempList = Cutinator.Slice(list[toCut], pos, norm, 0.1f, true, false);

            if (tempList.Count > 0)
            {
                list.RemoveAt(toCut);
                // i-- revisits the slot filled by the item that shifted down.
                i--;

                for (int i1 = 0; i1 < tempList.Count; i1++)
                {
                    // Reparenting lets ShatterInternal and the Process methods reach each piece as
                    // a child of cachedFragments.
                    tempList[i1].transform.parent = cachedFragments.transform;

                    list.Add(tempList[i1]);
                }
            }
        }

        return list;
    }


    void PrepareCachedFragmentsParallel()
    {
        // The fragment holder is active only during this step's slicing and is hidden again at the
        // end.
        cachedFragments.SetActive(true);

        // Example: with 100 attempts and 100 cuts per frame, the first step spends one iteration
        // on the whole-object slice and then 99 cuts; the next step makes the last cut and then
        // sets Ready.
        for (int i = 0; i < cutsPerFrame; i++)
        {
            if (fragmentList == null || fragmentList.Count == 0)
            {
                fragmentList = Cutinator.Slice(gameObject, 0.0f, false);
            }

            else if (cutAttempts < desiredCutAttempts)
            {
                fragmentList = CutRandomItemFromList(fragmentList);
                cutAttempts++;
            }

            else
            {
                state = CachedExplosionState.Ready;
                gameObject.layer = savedLayer;
                break;
            }
        }

        cachedFragments.SetActive(false);
    }

    List<GameObject> CutRandomItemFromList(List<GameObject> list)
    {

        if (list.Count > 0)
        {

            int toCut = Random.Range(0, list.Count);
            List<GameObject> tempList = Cutinator.Slice(list[toCut], 0.00001f, true);

            // A slice that yields nothing leaves the list unchanged, but the caller still counts
            // it as an attempt.
            if (tempList.Count > 0)
            {
                list.RemoveAt(toCut);

                for (int i1 = 0; i1 < tempList.Count; i1++)
                {
                    tempList[i1].transform.parent = cachedFragments.transform;
                    list.Add(tempList[i1]);
                }
            }

        }
        return list;
    }


    public void ProcessExplosionCenter(float forceMultiplier = 1f)
    {
        // Forces apply on each physics step while less than explosionTime seconds have passed
        // since ShatterInternal; the first step past that restores gravity and sets Finished.
        if (Time.time - TimeExploded < explosionTime)
        {
            if (applyForceOnlyOnce)
            {
                // Moving the start 100 s back sends the next step to the else branch, so the force
                // is applied only once.
                TimeExploded -= 100f;
            }
            foreach (Transform t in cachedFragments.transform)
            {
                t.GetComponent<Rigidbody>().AddExplosionForce(100f * forceMultiplier, shatterCenter, 10.0f, 0f, ForceMode.Force);
                t.GetComponent<Rigidbody>().useGravity = false;
            }
        }
        else
        {
            state = CachedExplosionState.Finished;

            foreach (Transform t in cachedFragments.transform)
            {
                t.GetComponent<Rigidbody>().useGravity = true;
            }
        }
    }

    public void ProcessExplosionNone()
    {
        // Applies no force; it waits out explosionTime, then lets the fragments fall under
        // gravity.
        if (Time.time - TimeExploded < explosionTime)
        {

        }
        else
        {
            state = CachedExplosionState.Finished;

            foreach (Transform t in cachedFragments.transform)
            {
                t.GetComponent<Rigidbody>().useGravity = true;
            }
        }
    }

    Vector3 GetNearestPointOnAPlane(Plane plane, Vector3 point)
    {
        // Subtracts the normal times the signed distance. Example: for the plane y = 0 and point
        // (3,2,0), the distance is 2, giving (3,0,0).
        return point - plane.normal * plane.GetDistanceToPoint(point);
    }

    public void ProcessExplosionPlane()
    {
        if (Time.time - TimeExploded < explosionTime)
        {
            foreach (Transform t in cachedFragments.transform)
            {
                // Fragments with a BoxCollider get two pushes: 50 from the object's centre and 120
                // from the nearest point on the shatter plane to the fragment's centre.
                if (applyExplosionForce)
                {
                    BoxCollider b = t.GetComponent<Collider>() as BoxCollider;
                    if (b != null)
                    {
                        Bounds bounds = b.bounds;
                        Vector3 c = bounds.center;

                        Vector3 point = GetNearestPointOnAPlane(shatterPlane, c);


                        t.GetComponent<Rigidbody>().AddExplosionForce(50f, transform.position, 10f, 0, ForceMode.Force);
                        t.GetComponent<Rigidbody>().AddExplosionForce(120f, point, 10f, 0, ForceMode.Force);
                    }
                }
                t.GetComponent<Rigidbody>().useGravity = false;
            }
        }

        else
        {
            state = CachedExplosionState.Finished;

            foreach (Transform t in cachedFragments.transform)
            {
                t.GetComponent<Rigidbody>().useGravity = true;
            }
        }
    }

    public void ShatterPlanar(Plane plane)
    {

        scatterType = ShatterScatterType.Planar;
        shatterPlane = plane;
        ShatterInternal();
    }


    public void ShatterRadial()
    {

        ShatterRadial(transform.position);
    }

    public void ShatterRadial(Vector3 center)
    {

        scatterType = ShatterScatterType.Radial;
        shatterCenter = center;

        ShatterInternal();
    }

    public void ShatterExplosion()
    {

        ShatterExplosion(transform.position);
    }

    public void ShatterExplosion(Vector3 center)
    {

        scatterType = ShatterScatterType.Explosion;
        shatterCenter = center;
        applyForceOnlyOnce = true;

        ShatterInternal();
    }

    public void ShatterNoForce()
    {

        scatterType = ShatterScatterType.None;
        // ProcessExplosionNone applies no force either; this flag matters only to
        // ProcessExplosionPlane.
        applyExplosionForce = false;

        ShatterInternal();
    }

    void ShatterInternal()
    {

        // Calls before fragments are ready do nothing, and once state is Exploding or Finished a
        // second shatter is ignored.
        if (state == CachedExplosionState.Ready)
        {

            gameObject.GetComponent<Collider>().enabled = false;
            gameObject.GetComponent<Renderer>().enabled = false;

            if ((bool)GetComponent<Rigidbody>())
            {
                GetComponent<Rigidbody>().freezeRotation = true;
                GetComponent<Rigidbody>().isKinematic = true;
            }
            

            DynamicDecals dynDecal = gameObject.GetComponent<DynamicDecals>();
            if ((bool)dynDecal) {
                dynDecal.Disable();
            }

            cachedFragments.SetActive(true);

            foreach (Transform t in cachedFragments.transform)
            {

                // Removes the Exploder.Fragment component and holds gravity off until the Process
                // methods restore it.
                Destroy(t.GetComponent<Exploder.Fragment>());
                t.GetComponent<Rigidbody>().useGravity = false;

                // Random.value never goes below 0, so every fragment with a collider gets the
                // component.
                if (t.GetComponent<Collider>() != null && UnityEngine.Random.value > -0.2)
                {
                    AnimHDRPhase.AddAnimHDRPhaseComponent(t.gameObject, 0.0f, 10f);
                }
            }

            TimeExploded = Time.time;



            GameObject particles;

            // Impact particles spawn only when a hit supplied a direction; they are unparented and
            // destroyed after 10 s.
            if (shatterDirection != Vector3.zero)
            {
                particles = Instantiate(particlesImpactPrefab, shatterCenter, Quaternion.LookRotation(shatterDirection)) as GameObject;
                particles.transform.parent = null;
                Debug.Log("shatterDirecton: " + shatterDirection + ", " + particles.transform.rotation);
                Destroy(particles, 10f);
            }


            particles = null;

            // Runs once per child but picks a random child each time, so some fragments can get
            // several trailing emitters and others none.
            for (int i = 0; i < cachedFragments.transform.childCount; i++)
            {
                Transform child = cachedFragments.transform.GetChild(UnityEngine.Random.Range(0, cachedFragments.transform.childCount));
                Quaternion rotation = Quaternion.FromToRotation(Vector3.down, UnityEngine.Random.insideUnitSphere);
                particles = Instantiate(particlesTrailingPrefab, child.gameObject.transform.position, rotation) as GameObject;

                if (particles != null)
                {

                    particles.transform.parent = child.gameObject.transform;

                    
                    
                    BoxCollider b = child.gameObject.GetComponent<Collider>() as BoxCollider;
                    if (b != null)
                    {
                        // Places the emitter at the box collider's centre in the fragment's local
                        // space.
                        particles.transform.localPosition = b.center;
                    }
                    Destroy(particles, 10f);
                }
            }


            // Needs an object tagged Player that has PlayerActions; otherwise this line throws
            // before the sound plays and before state changes.
            GameObject.FindWithTag("Player").GetComponent<PlayerActions>().ShakeGlowReaction(gameObject.transform.position, 100f, 0f, 1f);
            AudioManager.Instance.PlayClip(shatterSound, this.transform.position, 1f, AudioManager.Instance.mixerSfxEnvironment, 200, false, false, true);



            // FixedUpdate starts the chosen Process method from the next physics step.
            state = CachedExplosionState.Exploding;
        }
    }



    void Hit()
    {
        Hit(transform.position);


    }

    void Hit(Plane plane)
    {
        hitPoints--;
        // hitPoints can go below zero; each later hit calls the shatter again, and ShatterInternal
        // ignores it once state has left Ready.
        if (hitPoints <= 0)
        {
            ShatterPlanar(plane);
        }
    }

    void Hit(Vector3 hitCenter, Vector3 direction = default(Vector3))
    {
        hitPoints--;
        // Stored on every hit, so the last hit's direction orients the impact particles.
        shatterDirection = direction;
        if (hitPoints <= 0)
        {
            ShatterRadial(hitCenter);
        }
    }



}
