/*
 * Loops a video and its audio behind a splash view until the player presses a button, then starts
 * level 1 from a reset story. Input only sets leaveScene, and the following frame does the launch;
 * sceneLeft makes sure that launch runs once.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using InControl;

public class AttractSceneMovieTextureVideo : MonoBehaviour
{
    private VideoPlayer mPlayer;
    private AudioSource maudio;
    private bool leaveScene;
    private bool sceneLeft;
    public Camera TextCamera;
    public BlitRenderTexture BlitRenderTexture;

    private APPsplash attractSplash;

    void Start()
    {
        mPlayer = gameObject.GetComponent<VideoPlayer>();
        maudio = gameObject.GetComponent<AudioSource>();
        mPlayer.isLooping = true;
        maudio.loop = true;
        mPlayer.Play();
        maudio.Play();

        // With the saved flag set, the text camera clears to opaque black; otherwise it clears to
        // 65% opaque black.
        if ((bool)SaveManager.Instance.GetValue("attractBlackBg", false))
        {
            TextCamera.backgroundColor = Color.black;
        }
        else
        {
            TextCamera.backgroundColor = new Color(0.0f, 0.0f, 0.0f, 0.65f);
        }

        attractSplash = new APPsplash();
        attractSplash.SHSpeed = 2f;
        SHGUI.current.AddViewToQueue(attractSplash);

    }

    void Update()
    {
        // Restarts the audio from zero if it has stopped, except after input has begun leaving the
        // scene.
        if (!maudio.isPlaying && !leaveScene)
        {
            maudio.time = 0.0f;
            maudio.Play();
        }

        if (sceneLeft)
            return;

        if (leaveScene)
        {
            attractSplash.Kill();
            SaveManager.Instance.ResetStory();
            SHGUI.current.LaunchLevelViaApp(LevelSetup.GetLevelInfoByID(1), 1f);
            sceneLeft = true;
            return;
        }
        // Any button press, the right trigger past halfway, or a right-bumper press ends the
        // attract loop; it also turns off the mesh and the BlitRenderTexture effect.
        if ((InputManager.ActiveDevice.AnyButton.WasPressed) ||  ((float)InputManager.ActiveDevice.RightTrigger > 0.5f) || (InputManager.ActiveDevice.RightBumper.WasPressed))
        {
            mPlayer.Stop();
            maudio.Stop();
            gameObject.GetComponent<MeshRenderer>().enabled = false;
            leaveScene = true;
            BlitRenderTexture.enabled = false;
        }

    }
}
