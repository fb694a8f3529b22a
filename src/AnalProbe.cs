using System;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Play-test telemetry: the letters of the actions taken during an attempt (ActionListBuilder) and
/// the attempt's record (CurrentPlaythrough), pushed as JSON to the address in the ANALPROBE_URL
/// setting (an environment variable) on a worker thread when an attempt ends. With no address set
/// nothing is sent.
/// </summary>
public static class AnalProbe
{
    public class Playthrough
    {
        public string LevelName;
        public int AttemptNumber;
        public float X, Y, Z;
        public float FacingRotation;
        public float KillerX, KillerY, KillerZ;
        public float AttemptGametime;
        public float AttemptRealtime;
        public bool AttemptSuccessful;
        public bool FinishedBefore;
        public string Actions;
    }

    public static StringBuilder ActionListBuilder = new StringBuilder();
    public static Playthrough CurrentPlaythrough = new Playthrough();
    public static string ServerUrl = Environment.GetEnvironmentVariable("ANALPROBE_URL");

    // Sends the record with the actions gathered so far; the action list starts again for the next attempt.
    public static void PushProbeAsync(Playthrough playthrough)
    {
        playthrough.Actions = ActionListBuilder.ToString();
        ActionListBuilder = new StringBuilder();
        string url = ServerUrl;
        if (string.IsNullOrEmpty(url)) return;
        string json = JsonConvert.SerializeObject(playthrough);
        new Thread(() =>
        {
            try
            {
                using (var client = new WebClient())
                {
                    client.Headers[HttpRequestHeader.ContentType] = "application/json";
                    client.UploadString(url, json);
                }
            }
            catch (Exception e) { Debug.LogWarning("AnalProbe: " + e.Message); }
        }) { IsBackground = true }.Start();
    }
}
