using System;
using System.Linq;
using UnityEngine;
using Utilities.Replays;

namespace Assets.Scripts.Utilities.Replays
{
    /// <summary>
    /// Hands a finished capture to the Killstagram upload and reports its outcome to the replay
    /// player. The server is the KILLSTAGRAM_URL environment variable (the same setting
    /// KillstagramIdManager reads), else the game's example host.
    /// </summary>
    public class KillstagramController
    {
        public static string APIAddress = Environment.GetEnvironmentVariable("KILLSTAGRAM_URL") ?? "https://killstagram.example";
        public static string FrontendAddress = APIAddress;

        static KillstagramController instance;
        public static KillstagramController Instance { get { return instance ?? (instance = new KillstagramController()); } }

        // Raised when the replay part of the ending is over and the game goes back to it.
        public event Action UploadFinished;

        public void OnCaptureError()
        {
            if (BralarixPlayer.Current != null) BralarixPlayer.Current.CaptureError();
        }

        // Uploads the newest capture in the replays folder; the upload's events come back on the main thread, a success
        // marked in the save (the replay_uploaded achievement reads it).
        public void UploadCurrentReplayToKillstagram()
        {
            var latest = ReplayManager.Instance.GetCompleteReplayList().OrderBy(r => r.CaptureFinished).LastOrDefault();
            if (latest == null || string.IsNullOrEmpty(latest.Path))
            {
                OnUploadFailed("No capture to upload");
                return;
            }
            var capture = UnityEngine.Object.FindObjectOfType<KillstagramCapture>();
            if (capture == null)
            {
                capture = new GameObject("KillstagramCapture").AddComponent<KillstagramCapture>();
                capture.UploadFinished += url => DelayedInvokeMarshal.Instance.Enqueue(() => { SaveManager.Instance.SetValue(SaveManager.RepleyUploaded, true); if (BralarixPlayer.Current != null) BralarixPlayer.Current.UploadFinished(); }, 0, true);
                capture.Failed += error => DelayedInvokeMarshal.Instance.Enqueue(() => OnUploadFailed(error), 0, true);
            }
            capture.StartUpload(latest.Path);
        }

        void OnUploadFailed(string error)
        {
            Debug.Log("Killstagram upload failed: " + error);
            if (BralarixPlayer.Current != null) BralarixPlayer.Current.UploadError();
        }

        public void BackToEnding()
        {
            if (UploadFinished != null) UploadFinished();
        }
    }
}
