/*
 * Logs a warning at Start with this GameObject as context, so selecting the message in the console
 * highlights it. It changes no audio itself.
 */
using UnityEngine;

public class atmSoundFader : MonoBehaviour
{
    public float setVolume;
    public float fadeTime = 0.5f;
    private float fadeVolume;
    private AudioSource source;
    public bool backgroundEnabled = false;
    public bool playerDead = false;

    void Start()
    {
        Debug.LogWarning("old audio! plase remove the atmSoundFader.cs script and attach the audio to the ambience mixer", gameObject);
    }

    void Update()
    {
    }
}
