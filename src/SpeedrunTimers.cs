/*
 * Shows up to two speedrun clocks chosen by the speedrun_timer config: 1 shows real time, 2 level
 * time, 3 both; other values leave them as set in the scene. While the player is not in LevelWin
 * or FadeOut, each enabled clock is written as mm:ss.mmm every frame; once in those states the
 * text stops updating and the time of the first such frame is stored.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpeedrunTimers : MonoBehaviour
{
    public Text SpeedrunTimerRT;
    public Text SpeedrunTimerVT;
    float OfficialRTtime = 0;
    float OfficialVTtime = 0;

    private float startTime;

    void Start()
    {
        // Real time counts from this component's Start and keeps running through pauses; the VT
        // clock uses Time.timeSinceLevelLoad, which follows scaled time.
        startTime = Time.realtimeSinceStartup;

        if (ConfigurationManager.Instance.Config.speedrun_timer == 1)
        {
            SpeedrunTimerRT.enabled = true;
        }
        if (ConfigurationManager.Instance.Config.speedrun_timer == 2)
        {
            SpeedrunTimerVT.enabled = true;
        }
        if (ConfigurationManager.Instance.Config.speedrun_timer == 3)
        {
            SpeedrunTimerRT.enabled = true;
            SpeedrunTimerVT.enabled = true;
        }
    }


    void Update()
    {
        if (SpeedrunTimerRT.enabled)
        {
           if (PlayerActions.CURRENT.state == PlayerState.LevelWin || PlayerActions.CURRENT.state == PlayerState.FadeOut)
            {
                // The zero check keeps only the first captured value; it stores raw
                // realtimeSinceStartup, not the elapsed time shown.
                if (OfficialRTtime == 0)
                {
                    OfficialRTtime = Time.realtimeSinceStartup;
                }
            }
            else
            {
                var realtime = Time.realtimeSinceStartup - startTime;

                System.Text.StringBuilder stime = new System.Text.StringBuilder();
                stime.Append("RT:");
                // Example: realtime 125.4567 gives "RT:02:05.456": 2 minutes, 5 seconds and 456
                // milliseconds. Minutes past 99 print three digits.
                stime.Append(Mathf.Floor(realtime / 60).ToString("00"));
                stime.Append(":");
				stime.Append(Mathf.Floor(realtime % 60).ToString("00"));
				stime.Append(".");
				float millis = (realtime - Mathf.Floor(realtime)) * 1000f;
                stime.Append(Mathf.Floor(millis).ToString("000"));

                SpeedrunTimerRT.text = stime.ToString();
            }
        }
        if (SpeedrunTimerVT.enabled)
        {
            if (PlayerActions.CURRENT.state == PlayerState.LevelWin || PlayerActions.CURRENT.state == PlayerState.FadeOut)
            {
                if (OfficialVTtime == 0)
                {
                    OfficialVTtime = Time.timeSinceLevelLoad;
                }
            }
            else
            {
                System.Text.StringBuilder stime = new System.Text.StringBuilder();
                stime.Append("VT:");
                stime.Append(Mathf.Floor(Time.timeSinceLevelLoad / 60).ToString("00"));
                stime.Append(":");
                stime.Append(Mathf.Floor(Time.timeSinceLevelLoad % 60).ToString("00"));
                stime.Append(".");
                float millis = (Time.timeSinceLevelLoad - Mathf.Floor(Time.timeSinceLevelLoad)) * 1000f;
                stime.Append(Mathf.Floor(millis).ToString("000"));

                SpeedrunTimerVT.text = stime.ToString();
            }
        }
    }
}
