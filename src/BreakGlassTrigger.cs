/*
 * When the player first stays inside the trigger, it breaks the glass at the player's position and
 * records the time. For the next 0.1 seconds, the player's velocity is reset every frame; after
 * that the trigger destroys itself. A collisionTime of zero means the trigger has not fired yet.
 */
using UnityEngine;

public class BreakGlassTrigger : MonoBehaviour {

    public GameObject GlassToBreak;
    private float collisionTime;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        if (Time.time-collisionTime<0.1f)
        {
            GameObject.FindWithTag("Player").GetComponent<PlayerController>().ResetVelocity();
        }
        else if(collisionTime!=0f)
        {
            Destroy(gameObject);
        }
	}
    void OnTriggerStay(Collider col)
    {
        if(col.gameObject.tag=="Player" && collisionTime==0f)
        {
            collisionTime = Time.time;
            GameObject.FindWithTag("Player").GetComponent<PlayerController>().ResetVelocity();
            GlassToBreak.GetComponent<BreakGlass>().ImmediateBreak(col.gameObject.transform.position);
        }
    }
}
