using UnityEngine;

public class BulletFragment : MonoBehaviour {

    float duration = .1f;
    float lifetime = 1f;
    float startTime;
	// Use this for initialization
	void Awake () {
        // The fade in ChangeMaterial is timed from spawn.
        startTime = Time.time;
    }

	void Start () {
        var trailObj = Instantiate(Resources.Load("Prefabs/Other/Trail"), transform.position, transform.rotation) as GameObject;
        // The as cast gives null for a non-GameObject, which skips the trail setup.
        if (trailObj != null) {
            trailObj.GetComponent<Renderer>().material = Resources.Load("Materials/RedTrailGradient") as Material;
            /* Here: trail slightly behind bullet */
            trailObj.transform.position -= trailObj.transform.forward * 0.02f;
            /* Here: init trail and set parent */
            var trail = trailObj.GetComponent<TrailBuilder>();
            trail.SetParent(transform);
            /* Here: Wait until trail has point 0.02 distance away, then create second point */
            trail.ChangeSettings(4, 0.02f, 0.02f, 0.2f);
        }
        gameObject.layer = LayerMask.NameToLayer("NoCollision");
    }
	
	void Update () {
    }

    void ChangeMaterial()
    {
        // Over 0.1 s, contrast goes from 1 to -1 and brightness from 0 to 1. Lerp clamps, so later
        // calls hold the end values.
        var a = Mathf.Lerp(1f, -1f, (Time.time - startTime) / duration);
        GetComponent<Renderer>().material.SetFloat("_Contrast", a);
        a = Mathf.Lerp(0f, 1f, (Time.time - startTime) / duration);
        GetComponent<Renderer>().material.SetFloat("_Brigtness", a);
    }
}
