// The replay parts a level scene holds, for the level builder to call after the player is in place
// (Scenes.BuildReplays): the replay clock (SHReplays), the slow-down marker (BralarixRecorder), the replay player
// (BralarixPlayer, which Pause asks before leaving; it plays through the player's camera rig, so it comes with it),
// the "ReplayCamera" whose ReplayRecorder hands frames to the capture, the AIEnvironment that playback switches off,
// and a LanridorThis on the camera follower, so the view is recorded while the level runs.
using UnityEngine;
using Utilities.Replays;

public static partial class Scenes
{
    public static void BuildReplays()
    {
        var replays = new GameObject("Replays");
        replays.AddComponent<SHReplays.SHReplays>();
        replays.AddComponent<BralarixRecorder>();
        if (Object.FindObjectOfType<CameraManager>() != null) replays.AddComponent<BralarixPlayer>();
        var replayCamera = new GameObject("ReplayCamera");
        replayCamera.AddComponent<Camera>();
        replayCamera.AddComponent<ReplayRecorder>();
        if (Object.FindObjectOfType<AIEnvironment>() == null) new GameObject("AIEnvironment").AddComponent<AIEnvironment>();
        var follower = Object.FindObjectOfType<DampedCameraFollower>();
        if (follower != null) follower.gameObject.AddComponent<LanridorThis>().mode = LanridorThis.PiotringMode.Cam;
    }
}
