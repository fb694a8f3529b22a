// The attract scene that the menu's and the levels' idle timers (AttractModeMenu, AttractMode, with the code's own idle
// time) load: the terminal, the looping attract video with its sound on one object, and the camera the terminal text is
// drawn by. Also the Supershout handler that shows remote messages, placed in every scene while SUPERSHOUT_URL names a
// message server.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Video;

public static partial class Scenes
{
    public const string Attract = "AttractPC";

    public static void RegisterAttract()
    {
        SceneManager.Register(Attract, () =>
        {
            new GameObject("SHGUI").AddComponent<SHGUI>();
            var camera = new GameObject("TextCamera");
            var video = new GameObject("AttractVideo");
            video.AddComponent<VideoPlayer>().clip = new VideoClip(60);
            video.AddComponent<AudioSource>();
            video.AddComponent<MeshRenderer>();
            var attract = video.AddComponent<AttractSceneMovieTextureVideo>();
            attract.TextCamera = camera.AddComponent<Camera>();
            attract.BlitRenderTexture = camera.AddComponent<BlitRenderTexture>();
        });
        SceneManager.sceneLoaded -= AddSupershout;
        SceneManager.sceneLoaded += AddSupershout;
    }

    static void AddSupershout(Scene scene, LoadSceneMode mode)
    {
        if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("SUPERSHOUT_URL"))) return;
        // The handler's messages come in on the client's worker thread and go through the marshal, made here on this one.
        _ = Assets.Scripts.Utilities.DelayedInvokeMarshal.Instance;
        new GameObject("Supershout").AddComponent<SupershoutHandler>();
    }
}
