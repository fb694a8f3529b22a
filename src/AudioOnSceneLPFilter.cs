/*
 * Sweeps a low-pass filter's cutoff frequency when the player enters a trigger. Each entry
 * restarts a lerp from the current cutoff, toward CutoffFreq while the player is inside and back
 * toward the starting cutoff after leaving.
 */
using UnityEngine;

public class AudioOnSceneLPFilter : MonoBehaviour {

	public AudioSource audioToFilter;
	public float CutoffFreq;
	public float FilterTime = 1.0f;
	/// <summary>
	/// Starts true, so even before any trigger the cutoff moves from its initial value toward
	/// CutoffFreq over the first FilterTime seconds.
	/// </summary>
	private bool isIn = true;

	private bool activated;
	private AudioLowPassFilter audioFilter;
	private float curr_cutoffFrequency;
	private float start_cutoffFrequency;
	private float cached_cutoffFrequency;
	private float time;

	// Use this for initialization
	void Start () {

        audioFilter = audioToFilter.gameObject.GetComponent<AudioLowPassFilter>();
        // The cutoff at Start is kept as the value to return to once the player leaves.
        cached_cutoffFrequency = audioFilter.cutoffFrequency;
        start_cutoffFrequency = audioFilter.cutoffFrequency;
    }

    private void OnTriggerEnter(Collider col) 
	{
		if (col.gameObject.tag == "Player") {
            activated = !activated;
            time = 0.0f;
            // Restarting from the current cutoff avoids a jump when a sweep is interrupted.
            start_cutoffFrequency = audioFilter.cutoffFrequency;
        }
	}
	
	private void OnTriggerStay(Collider other)
	{

		if (other.gameObject.tag == "Player") {
			isIn = true;
		}

	}

	private void OnTriggerExit(Collider other)
	{

		if (other.gameObject.tag == "Player") {
			isIn = false;
		}

	}
	private void Update()
	{
        if (isIn)
            curr_cutoffFrequency = Mathf.Lerp(start_cutoffFrequency, CutoffFreq, time);
        else
        {
            curr_cutoffFrequency = Mathf.Lerp(start_cutoffFrequency, cached_cutoffFrequency, time);
        }
        // time runs from 0 to 1 over FilterTime seconds; with FilterTime 2, it advances by half a
        // unit per second of game time.
        if (time < 1.0f)
            time += Time.deltaTime/ FilterTime;

        audioFilter.cutoffFrequency = curr_cutoffFrequency;

    }
}
