/*
 * Polls a message service on a background thread at most once per interval and passes the returned
 * strings to OnNewMessages subscribers. Heartbeat checks _busy and the last start time, then
 * starts a thread that fetches, deserializes and raises the event, so subscribers are called off
 * the main thread.
 */
using Assets.Scripts.Utilities;
using Assets.Scripts.Utilities.Replays;
using System;
using System.Net;
using System.Threading;
using UnityEngine;

public static class SupershoutClient
{
    public static event Action<string[]> OnNewMessages;

    static bool _busy;
    static DateTime _lastHeartbeat;

    static SupershoutClient()
    {
        _lastHeartbeat = DateTime.Now;
    }

    public static void ClearHandlers()
    {
        OnNewMessages = null;
    }

    public static void Heartbeat( float interval )
    {
        // With interval 0.1, a call within 0.1 seconds of the last request's start returns without
        // doing anything.
        if (_busy || _lastHeartbeat.AddSeconds( interval ) > DateTime.Now) return;

        Thread t1 = new Thread(new ThreadStart( () =>
        {
            _busy = true;
            _lastHeartbeat = DateTime.Now;

            try
            {
                HandlePendingMessages();
            }
            catch (Exception e)
            {
                Debug.Log("Supershout: " + e.Message);
            }
            finally
            {
                _busy = false;
            }
        }));

        t1.Start();
    }

    public static void HandlePendingMessages()
    {
        using (WebClient client = new WebClient())
        {
            var id = KillstagramIdManager.Instance.GetCachedKillstagramId();
            // The base address comes from the SUPERSHOUT_URL environment variable when it is set.
            string response = client.DownloadString(new Uri((Environment.GetEnvironmentVariable("SUPERSHOUT_URL") ?? "http://messages.example") + "/api/Messages/" + id));
            var messages = JsonSerializer.Deserialize<String[]>(response);

            if (OnNewMessages != null)
                OnNewMessages(messages);
        }
    }

}
