/*
 * Sprays blood by spawning five copies of the bloodParticle prefab about every 0.01 seconds, each
 * with a small random impulse plus a forward push, and destroys itself after half a second. The
 * spawns are limited by frame rate, so at 60 fps it makes about 30 bursts, or 150 particles.
 */
using UnityEngine;

public class bloodPariclesCustom : MonoBehaviour
{

    private float startTime;

    private GameObject particlePrefab;

    private float lastParticleShotTime;
    // Use this for initialization
    void Start()
    {
        particlePrefab = Resources.Load("Prefabs/Particles/bloodParticle") as GameObject;
        startTime = Time.time;
    }

    // Update is called once per frame
    void Update()
    {
        if (Time.time - lastParticleShotTime > 0.01f)
        {
            lastParticleShotTime = Time.time;
            for (int i = 0; i < 5; i++)
            {
                SpawnParticle();
            }
        }
        if (Time.time - startTime > 0.5f)
        {
            Destroy(gameObject);
        }
    }
    void SpawnParticle()
    {

        GameObject go = (GameObject)Instantiate(particlePrefab, gameObject.transform.position, gameObject.transform.rotation);
        go.GetComponent<Rigidbody>().AddForce(Random.insideUnitSphere * 0.01f + transform.forward * 0.01f, ForceMode.Impulse);
    }
}
