/*
 * Takes a screenshot when the sound played by the attached AudioSource gets loud. Each frame the
 * mean absolute value of 256 output samples is scaled by sensitivity; with the default 100, a mean
 * of 0.8 gives loudness 80, above the threshold of 70. A new shot needs the level to have dropped
 * below the threshold since the previous shot and at least half a second to have passed.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class ScreamShot : MonoBehaviour
{
    public float sensitivity = 100;
    public float loudness = 0;
    public float screamThreshold = 70.0f;

    private float lastScreamShotTime = 0;
    private string device;
    private bool didCalmDown = true;

	// Use this for initialization
	void Start () {
	    
	}
	
	// Update is called once per frame
	void Update ()
	{
        loudness = GetAveragedVolume () * sensitivity;

	    if(loudness > screamThreshold && Time.realtimeSinceStartup - lastScreamShotTime > 0.5f && didCalmDown)
	    {
	        CaptureScreenshot();
	        lastScreamShotTime = Time.realtimeSinceStartup;
	        didCalmDown = false;
	    }
	    if (loudness < screamThreshold)
	    {
	        didCalmDown = true;
	    }
	}

    void CaptureScreenshot()
    {
        string randomDeviceID = (UnityEngine.Random.Range(0, 10000)).ToString();

        ScreenCapture.CaptureScreenshot(
            "Screenshots/SUPERSHOT-" + System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss") + "-(" + randomDeviceID + ")" +
            ".png");

        TextManager.DisplayQuick("SCREAMSHOT", 0.4f);
    }

    float GetAveragedVolume()
    { float[] data = new float[256];
        float a = 0;
        GetComponent<AudioSource>().GetOutputData(data,0);
        foreach (float s in data)
        {
            a += Mathf.Abs(s);
        }
        return a/256;
    }
}
