/*
 * Uploads a recorded mp4 to the replay service and reports the outcome through events and a log
 * line. StartUpload raises UploadStarted at once. The WebClient completion handler then either
 * turns the server's reply into a share link passed to UploadFinished, or calls Failed with a
 * fixed message.
 */
using System;
using System.Text;
using Assets.Scripts.Utilities.Replays;
using UnityEngine;
using System.Net;

namespace Utilities.Replays
{
    public class KillstagramCapture : MonoBehaviour
    {
        private int _lastReportedUploadProgress = 0;
        
        public int UploadProgress { get; private set; }
        
        public event Action UploadStarted;

        public event Action<string> UploadFinished;

        public event Action<string> Failed;

        private void OnUploadStarted()
        {
            if (UploadStarted != null)
            {
                UploadStarted();
            }
        }

        private void OnUploadProgress()
        {
        }

        private void OnUploadFinished(string url)
        {
            if (UploadFinished != null)
            {
                UploadFinished(url);
            }

            Debug.Log(String.Format("Uploaded as {0}. Also available on replays.example.", url));
        }

        private void OnUploadFailed(string errorMessage)
        {
            if (Failed != null)
            {
                Failed(errorMessage);
            }

            Debug.Log(String.Format("Upload failed. :( {0}", errorMessage));
        }

        public void StartUpload(string videoPath)
        {
            OnUploadStarted();
            using (var client = new WebClient())
            {
                // Each upload carries the device fingerprint from KillstagramIdManager in a
                // request header.
                client.Headers.Add("UploaderFingerprint", KillstagramIdManager.Instance.DeviceFingerprint);
                client.UploadFileCompleted += (sender, args) =>
                {
                    // A transport error or a cancelled upload is reported the same way as a bad
                    // reply.
                    if (args.Error != null || args.Cancelled)
                    {
                        OnUploadFailed("Couldn't upload");
                        return;
                    }
                    string serverAnswer = Encoding.UTF8.GetString(args.Result);
                    // The reply body is taken as an identifier; empty text or more than 100
                    // characters counts as a failure.
                    if (String.IsNullOrEmpty(serverAnswer) || serverAnswer.Length > 100)
                    {
                        OnUploadFailed("Couldn't upload");
                    }
                    else
                    {
                        // Surrounding double quotes are trimmed, so a reply of "abc" becomes
                        // APIAddress + /s/abc.
                        OnUploadFinished(KillstagramController.APIAddress + "/s/" + serverAnswer.Trim('"'));
                    }                
                };
                client.UploadFileAsync(new Uri(KillstagramController.APIAddress + "/api/Mp4Upload"), videoPath);
            }
        }
    }
}
