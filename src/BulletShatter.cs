/*
 * Fades the red tint of the child Trail from full alpha to zero over lifeTime (0.4 s), then
 * destroys the object; for example, at 0.1 s the alpha is 0.75.
 */
using UnityEngine;

public class BulletShatter : MonoBehaviour {
    float lifeTime = 0.4f;
    private GameObject trail;
    private TrailRenderer trailRenderer;
    private float spawnTime;

	// Use this for initialization
	void Start () {

        trail = gameObject.transform.Find("Trail").gameObject;
        trailRenderer = trail.GetComponent<TrailRenderer>();
        spawnTime = Time.time;
	}
	
	// Update is called once per frame
	void Update () {
	
        if(Time.time-spawnTime>lifeTime)
        {
            Destroy(gameObject);
        }
        trailRenderer.material.SetColor("_TintColor", new Color(1.0f, 0.0f, 0.0f, 1.0f-((Time.time-spawnTime)/lifeTime)));
	}
}
