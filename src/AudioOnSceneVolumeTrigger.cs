/*
 * On each player entry, toggles an audio source between fading up to volMax and fading down to
 * volMin. Exits are ignored; fadeOutAudio reverses which fade comes first.
 */
using UnityEngine;

public class AudioOnSceneVolumeTrigger : MonoBehaviour {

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
		if (volMin == 0.0f) 
		{
			volMin = 0.001f;
		}
	}
	
	private void OnTriggerEnter(Collider col) 
	{
		// When a name is set, the source is looked up again and logged on every entry, and if
		// found it replaces the inspector reference.
		if (aTFByName != "") {
			audioToFadeGO = GameObject.Find (aTFByName);
			if (audioToFadeGO != null) {
				audioToFade = audioToFadeGO.GetComponent<AudioSource> ();
			}
			Debug.Log (audioToFade);
			Debug.Log (aTFByName);
		}
		if (col.gameObject.tag == "Player") 
		{
			// activated alternates on each entry, so the first entry makes the first fade and the
			// second entry reverses it.
			if (!activated) 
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
			else {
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
}
