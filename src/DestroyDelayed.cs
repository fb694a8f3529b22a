/*
 * Returns this object to PoolerScript's pool when either a scaled-time countdown or an
 * unscaled-time countdown runs out. On pool entry it stops and clears its child particle systems.
 * On the first pool exit the inspector delays are extended and stored, and every exit restores
 * those stored values, so each reuse restarts the same timers.
 */
using UnityEngine;

public class DestroyDelayed : MonoBehaviour, IPoolable
{
    public float delay = 1.0f;
    public float realTimeDelay = 3.0f;

    float realTimeDelayCopy;
    float delayCopy;

    private ParticleSystem[] particles;
    
    private bool delayTweak = false;

    void Awake()
    {
        particles = GetComponentsInChildren<ParticleSystem>();
    }

    void Update()
    {
        // realTimeDelay uses unscaled time, so it keeps counting while Time.timeScale is slowed or
        // zero.
        realTimeDelay -= Time.unscaledDeltaTime * 1f;
        delay -= Time.deltaTime;

        if (realTimeDelay < 0f || delay < 0f)
        {
            PoolerScript.Instance.PoolObject(gameObject);
        }


    }

    public void OnPoolEnter()
    {

        if (particles == null)
        {
            particles = GetComponentsInChildren<ParticleSystem>();
        }

        foreach ( ParticleSystem particle in particles )
        {
            particle.Stop();
            particle.time = 0f;
            particle.Clear(true);
            particle.GetComponent<Renderer>().enabled = false;
        }
    }


    public void OnPoolExit()
    {

        // The extension runs once per instance, and the copies then serve as the fixed reset
        // values.
        if (!delayTweak)
        {        
            if (MainDebug.hideUI)
            {
                // Example: a 1 s delay becomes 1000 s, then between 1002.0 and 1002.4 after the
                // additions below.
                realTimeDelay *= 1000;
                delay *= 1000;
            }

            realTimeDelayCopy = realTimeDelay;
            delayCopy = delay;

            realTimeDelayCopy += 2.0f;
            delayCopy += 2.0f;

            realTimeDelayCopy += Random.Range(0f, 0.4f);
            delayCopy += Random.Range(0f, 0.4f);

            delayTweak = true;
           
        }
            realTimeDelay = realTimeDelayCopy;
            delay = delayCopy;

    }

    public bool IsReady()
    {
        return true;
    }
}
