using UnityEngine;

public class AudioFadeIn : MonoBehaviour
{

	// fade in a fading in audio source
	public float desiredVolume;
	public float fadeinTime = 1.0f;

	AudioSource audiosource;
	float startTime;
	// Use this for initialization
	void Start ()
	{
		audiosource = gameObject.GetComponent<AudioSource> ();
		// A zero target is raised to 0.01.
		if (desiredVolume == 0.0f)
		{
			desiredVolume = 0.01f;
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
	
		// hack to work with paused game
			if (Time.deltaTime < 0.1f && startTime == 0.0f)
			{
				// The fade clock starts on the first frame shorter than 0.1 s.
				startTime = Time.realtimeSinceStartup;
			}


			// Linear in real time. With fadeinTime 1 and desiredVolume 0.5, 0.25 s in gives 0.125.
			audiosource.volume = (1.0f - ((startTime + fadeinTime - Time.realtimeSinceStartup) / fadeinTime)) * desiredVolume;
			if (Time.realtimeSinceStartup - startTime >= fadeinTime)
			{
				audiosource.volume = desiredVolume;

				Destroy (this);
			}
	}
}
