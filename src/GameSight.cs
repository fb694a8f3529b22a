/*
 * Reports a single game-launch event to an analytics endpoint over HTTP. Init finds or creates one
 * persistent instance, whose Update starts attempts until one succeeds. Each attempt waits for a
 * saved game, then posts a device, OS and screen-resolution profile. It marks the launch as sent
 * only on a successful response.
 */
using SimpleHTTP;
using System.Collections;
using UnityEngine;

public class GameSight : MonoBehaviour {
    private static GameSight instance;

    private string gameSightURL = (System.Environment.GetEnvironmentVariable("GAMESIGHT_URL") ?? "https://analytics-api.example") + "/game-superhot/events";

    private float sendEventTimer;
    private bool sentGameLaunch;
    private bool postPending;

    public static void Init() {
        // An existing GameSight in the scene is reused; only when none exists is a new object
        // created and kept across scene loads.
        instance = FindObjectOfType(typeof(GameSight)) as GameSight;
        if (!instance) {
            var sightObject = new GameObject("GameSight");
            DontDestroyOnLoad(sightObject);
            instance = sightObject.AddComponent<GameSight>();
        }
    }

    private void Update() {
        if (sentGameLaunch) {
            return;
        }
        // Starts a new post attempt at most once a second of real time until one succeeds, and
        // only when no earlier attempt is still pending.
        if (!postPending && Time.realtimeSinceStartup > sendEventTimer + 1.0f) {
            postPending = true;
            sendEventTimer = Time.realtimeSinceStartup;
            PostGameLaunch();
        }
    }

    private void PostGameLaunch() {
        StartCoroutine(TryToPostCoroutine("game_launch"));
    }

    private IEnumerator TryToPostCoroutine(string eventName) {
        // Waits in 10-second steps until SaveManager.savedGame is set; once it is, the break ends
        // the wait whatever the network reachability.
        while (!SaveManager.savedGame || Application.internetReachability == NetworkReachability.NotReachable) {
            if (SaveManager.savedGame)
                break;
                
            yield return new WaitForSeconds(10);
        }
            
        // Started on the static instance, so Init must have run first.
        instance.StartCoroutine(instance.PostCoroutine("game_launch"));
    }

    private IEnumerator PostCoroutine(string eventName) {
        // Without a created save, no request is sent, yet postPending is still cleared, so Update
        // starts another attempt about a second later.
        if (SaveManager.createdSave) {
            var deviceId = SystemInfo.deviceUniqueIdentifier;
            var osName = SystemInfo.operatingSystem;
            var resolution = Screen.currentResolution.width.ToString() + "x" + Screen.currentResolution.height.ToString();
			var profile = new UserProfile(deviceId, eventName, osName, resolution);
            var request = new Request(gameSightURL)
                .AddHeader("Authorization", "YOUR_API_KEY")
                .AddHeader("Content-Type", "application/json")
                .AddHeader("X-Api-Version", "1.1.0")
                .Post(RequestBody.From(profile));
            var http = new Client();
            yield return http.Send(request);
            ProcessResult(http);
        }
        postPending = false;
        yield return null;
    }

    private void ProcessResult(Client http) {
        if (http.IsSuccessful()) {
            http.Response();
            sentGameLaunch = true;
        } else {
            Debug.Log("GameSight error: " + http.Error());
        }
    }
}
