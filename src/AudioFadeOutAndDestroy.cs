using UnityEngine;

public class AudioFadeOutAndDestroy : MonoBehaviour
{

	// fade out a fading in audio source AND DESTROY the GAMEOBJECT at the end of the fadeout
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
        // From here originalVolume holds only the span above fadeOutVolume.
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

		// Example: volume 1.0 with floor 0.4 gives a span of 0.6, so a quarter of the way through
		// the volume is 0.85.
		audiosource.volume = Mathf.Clamp01(((startTime + fadeoutTime - Time.realtimeSinceStartup) / fadeoutTime) * originalVolume) + fadeOutVolume;
		// Destroys the whole GameObject, not just this component, once fadeoutTime has fully
		// passed. The last frame leaves the volume at or near the floor.
		if (startTime + fadeoutTime < Time.realtimeSinceStartup && this != null && gameObject != null)
		{
			Destroy(gameObject);
		}
	}
}
