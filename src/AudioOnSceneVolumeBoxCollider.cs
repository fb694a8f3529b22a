/*
 * Fades an audio source up to volMax when the player enters the box and down to volMin when the
 * player leaves. fadeOutAudio swaps the two directions.
 */
using UnityEngine;

public class AudioOnSceneVolumeBoxCollider : MonoBehaviour {

	public AudioSource audioToFade;
	private GameObject audioToFadeGO;
	public float fadeTime = 1.0f;
	public string aTFByName;
	public bool fadeOutAudio;
	public float volMin;
	public float volMax;

	private bool activated;
	private float startTime;
	// Use this for initialization
	void Start () {
		// A zero volMin is replaced with 0.001 before any fade uses it.
		if (volMin == 0.0f) 
		{
			volMin = 0.001f;
		}
	}
	
	private void OnTriggerEnter(Collider col) 
	{
		// When a name is set, the source is looked up again on every event, and if found it
		// replaces the inspector reference.
		if (aTFByName != "") {
			audioToFadeGO = GameObject.Find (aTFByName);
			if (audioToFadeGO != null) {
				audioToFade = audioToFadeGO.GetComponent<AudioSource> ();
			}
		}
		// Only objects tagged Player trigger a fade; a null source skips the fade but still
		// updates activated.
		if (col.gameObject.tag == "Player") 
		{
			if (audioToFade != null) 
			{
				if (!fadeOutAudio) {
					AudioManager.Instance.FadeInAudio (audioToFade.gameObject, fadeTime, volMax);
				} else {
					AudioManager.Instance.FadeoutAndLeave(audioToFade.gameObject, fadeTime, volMin);
				}
			} 
			activated = true;
		}
	}

	private void OnTriggerExit(Collider col)
	{
		if (aTFByName != "") {
			audioToFadeGO = GameObject.Find (aTFByName);
			if (audioToFadeGO != null) {
				audioToFade = audioToFadeGO.GetComponent<AudioSource> ();
			}
		}
		if (col.gameObject.tag == "Player") 
		{
			if (audioToFade != null) 
			{
				if (fadeOutAudio) {
					AudioManager.Instance.FadeInAudio (audioToFade.gameObject, fadeTime, volMax);
				} else {
					AudioManager.Instance.FadeoutAndLeave(audioToFade.gameObject, fadeTime, volMin);
				}
			}
			activated = false;
		}
	}
}
