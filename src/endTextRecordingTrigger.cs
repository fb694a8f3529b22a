/*
 * When the player enters this trigger, counts Delay down in unscaled time, then ends recording on
 * any TextRecorder in the scene.
 */
using UnityEngine;

public class endTextRecordingTrigger : MonoBehaviour {

    public float Delay = 1.0f;
    private float currentDelay = -1;
    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	    // A value of -1 means idle. With Delay 1.0, entering arms the countdown, the recording
	    // ends on the first frame after one unscaled second, and the value returns to -1.
	    if (currentDelay > -1)
	    {
	        currentDelay -= Time.unscaledDeltaTime;
	        if (currentDelay < 0)
	        {

	            TextRecorder reconrder = FindObjectOfType(typeof(TextRecorder)) as TextRecorder;
	            if (reconrder != null)
	            {
	                reconrder.EndRecording();
	            }
	            currentDelay = -1;

	        }
	    }
	}

    void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.tag == "Player")
        {
            currentDelay = Delay;
        }
    }
}
