using System;
using System.Net;
using UnityEngine;

namespace Assets.Scripts.Utilities.Replays
{
    /// <summary>
    /// The player's Killstagram id and discount claim token, asked once per run from the
    /// Killstagram server named by the KILLSTAGRAM_URL environment variable (GET
    /// &lt;url&gt;/id/&lt;device fingerprint&gt; answers {"id": ..., "claimToken": ...}). Without
    /// the variable, or when the server fails, nothing is cached and the apps that need the id say
    /// so.
    /// </summary>
    public class KillstagramIdManager
    {
        public const string ServerVariable = "KILLSTAGRAM_URL";

        static KillstagramIdManager instance;
        volatile string id;
        volatile string claimToken;
        volatile bool busy;

        public static KillstagramIdManager Instance
        {
            get
            {
                if (instance == null) instance = new KillstagramIdManager();
                return instance;
            }
        }

        public string DeviceFingerprint
        {
            get { return SystemInfo.deviceUniqueIdentifier; }
        }

        public string GetCachedKillstagramId()
        {
            return id;
        }

        public string GetCachedKillstagramClaimToken()
        {
            return claimToken;
        }

        // The token comes with the id; while it is missing, asking again starts a new request.
        public string AcquireDiscountClaimToken()
        {
            if (string.IsNullOrEmpty(claimToken)) AcquireKillstagramIdAsync();
            return claimToken;
        }

        public void AcquireKillstagramIdAsync()
        {
            string server = Environment.GetEnvironmentVariable(ServerVariable);
            if (busy || !string.IsNullOrEmpty(id)) return;
            if (string.IsNullOrEmpty(server))
            {
                Debug.Log("Killstagram: no server set (" + ServerVariable + ")");
                return;
            }
            busy = true;
            WebClient client = new WebClient();
            client.DownloadStringCompleted += (sender, args) =>
            {
                try
                {
                    if (args.Error != null) throw args.Error;
                    Answer answer = JsonSerializer.Deserialize<Answer>(args.Result);
                    claimToken = answer.claimToken;
                    id = answer.id;
                    SaveManager.Instance.SaveLauncherInfo(id, claimToken);
                }
                catch (Exception e)
                {
                    Debug.Log("Killstagram: no id from " + server + ": " + e.Message);
                }
                finally
                {
                    busy = false;
                    client.Dispose();
                }
            };
            try
            {
                client.DownloadStringAsync(new Uri(server.TrimEnd('/') + "/id/" + Uri.EscapeDataString(DeviceFingerprint)));
            }
            catch (Exception e)
            {
                busy = false;
                Debug.Log("Killstagram: bad server address " + server + ": " + e.Message);
            }
        }

        class Answer
        {
            public string id;
            public string claimToken;
        }
    }
}
