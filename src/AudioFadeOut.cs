using UnityEngine;

public class AudioFadeOut : MonoBehaviour
{

	// fade out a fading in audio source
	public float fadeoutTime = 0.0f;
	public float fadeOutVolume = 0.0f;
	float originalVolume;

	AudioSource audiosource;
	float startTime;
	// Use this for initialization
	void Start ()
	{
		audiosource = gameObject.GetComponent<AudioSource> ();
		originalVolume = audiosource.volume;
		if (fadeOutVolume > originalVolume)
		{
			fadeOutVolume = originalVolume - 0.1f;
		}
		// From here originalVolume holds only the span above the floor.
		originalVolume -= fadeOutVolume;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// hack to work with paused game
		if (Time.deltaTime < 0.1f && startTime == 0.0f)
		{
			startTime = Time.realtimeSinceStartup;
		}

		// Floor plus the remaining share of the span. Volume 0.8 with floor 0.2 gives a span of
		// 0.6, so halfway the volume is 0.5.
		audiosource.volume = Mathf.Clamp01( ((startTime + fadeoutTime - Time.realtimeSinceStartup) / fadeoutTime) * originalVolume) + fadeOutVolume;
		if (Time.realtimeSinceStartup - startTime >= fadeoutTime)
		{
            // Ends exactly on the floor. With fadeoutTime 0 this happens on the first frame.
            audiosource.volume = fadeOutVolume;
			Destroy (this);
		}
	}
}
