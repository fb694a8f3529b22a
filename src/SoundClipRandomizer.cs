using UnityEngine;

public class SoundClipRandomizer : MonoBehaviour {

	public AudioClip[] clips;

	// Use this for initialization
	void Start () {
		AudioSource audio = GetComponent<AudioSource>();

		if (audio != null && audio.enabled) {
			// Plays a random clip once at start. An empty clips array would throw here.
			audio.clip = clips[Random.Range(0, clips.Length)];
			audio.Play();
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
