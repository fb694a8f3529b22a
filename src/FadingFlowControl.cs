/*
 * Controls screen fades through CameraManager: Hide fades out at once, Show fades in over 0.1
 * seconds.
 */
using UnityEngine;

public class FadingFlowControl : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Hide()
    {
        CameraManager.Instance.FadeOut(0f);
    }

    private void Show()
    {
        CameraManager.Instance.FadeIn(0.1f);
    }





    bool ShowDelayedStarted = false;
    float ShowDelayedStartedTime = 0f;
    /// <summary>
    /// Polled repeatedly. The first call stamps the real time, and later calls return Running until
    /// delay plus 0.5 seconds has passed (1.5 s for a delay of 1). It then fades in, resets and
    /// returns Success, so the next call starts over.
    /// </summary>
    public Status ShowDelayed(float delay)
    {
        delay += 0.5f;
        if (!ShowDelayedStarted)
        {
            ShowDelayedStartedTime = Time.realtimeSinceStartup;
            ShowDelayedStarted = true;
        }

        if ((Time.realtimeSinceStartup - ShowDelayedStartedTime) > delay)
        {
            Show();
            ShowDelayedStarted = false;
            return Status.Success;
        }
        else
        {
            return Status.Running;
        }
    }



}
