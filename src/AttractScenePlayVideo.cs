/*
 * Waits on an attract screen until the A or START skip bit appears in the general input, then
 * resets the story and launches level 1. As in the movie-texture variant, the launch happens the
 * frame after input and runs only once.
 */
using UnityEngine;
using UnityEngine.UI;

public class AttractScenePlayVideo : MonoBehaviour
{
	AudioSource maudio;
	private bool leaveScene;
	private bool sceneLeft;
	public Camera TextCamera;
	public ExampleVideoPlaybackWrapper VideoPlayback;

	APPsplash attractSplash;

	void Start()
	{
		GlobalShaderValueControl.Instance.GlobalKaszetaX = 5.0f;
		GlobalShaderValueControl.Instance.GlobalKaszetaY = 5.0f;
		if ((bool)SaveManager.Instance.GetValue("attractBlackBg", false))
		{
			TextCamera.backgroundColor = Color.black;
		}
		else
		{
			TextCamera.backgroundColor = new Color(0.0f, 0.0f, 0.0f, 0.65f);
		}
	}

	void Update()
	{
		if (sceneLeft)
			return;

		if (leaveScene)
		{
			if (attractSplash != null)
				attractSplash.Kill();
			SaveManager.Instance.ResetStory();
			SHGUI.current.LaunchLevelViaApp(LevelSetup.GetLevelInfoByID(1), 1f);
			sceneLeft = true;
			return;

		}

		// skipButton is a bit mask; the test passes if either the A bit or the START bit is set.
		if ((InputSystem.SHInput.general.GetInput().skipButton & (InputSystem.GeneralInput.skipButtonState.A | InputSystem.GeneralInput.skipButtonState.START)) > 0)
		{
			leaveScene = true;
		}
	}
}
