/*
 * Forces the global timescale to amount for duration game seconds and can disable the player's
 * controller meanwhile; it then clears the override, re-enables the controller and removes itself.
 */
using UnityEngine;

public class TimeFastForwarder : MonoBehaviour
{
    float startTime;
    public float duration;
    public float amount;
    public bool LocksMovement;

    // Use this for initialization
    void Start ()
    {
        startTime = Time.time;
        TimeControl.forcedTimeScale = amount;
        if (LocksMovement)
        {
            GameObject.FindWithTag("Player").GetComponent<PlayerController>().enabled = false; 
        }
}
	
    // Update is called once per frame
    void Update () 
    {
	    // Time.time runs at the forced scale, so amount 4 with duration 10 ends after about 2.5
	    // real seconds.
	    if (Time.time > startTime + duration)
        {
            TimeControl.forcedTimeScale = -1;
            if (LocksMovement)
            {
                GameObject.FindWithTag("Player").GetComponent<PlayerController>().enabled = true;
            }
            Destroy(this);
        }
	}
}
