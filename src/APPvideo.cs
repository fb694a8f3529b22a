/*
 * Plays a VideoClip from Resources into a render texture through a VideoPlayer and an AudioSource
 * added to the SHGUI GameObject. Each Redraw reads that texture back and draws it as shaded
 * characters with per-cell colors. Arrow keys and mouse movement flash a progress bar that then
 * fades. Escape, Enter or a click pops the view, and Kill stops and destroys both added
 * components.
 */
using System;
using UnityEngine;
using UnityEngine.Video;

public class APPvideo : SHGUIappbase
{
	private SHGUItext text;

	private RenderTexture movieRT;

	private AudioSource audio;

	private VideoPlayer player;

	public float volumeFadeinTime;

	private GameObject audioGameObject;

	public SHGUIprogressbar progressBar;

	private Camera movieCamera;

	private Texture2D texReadEven;

	private Texture2D texReadOdd;

	private int frameCounter;

	/// <summary>
	/// Shade is clamped to this string's two indices, so every cell uses one of these two
	/// characters.
	/// </summary>
	private string asciiChars = "▒░";

	public bool FinishedPlaying;

	private int lastCursorX;

	private int lastCursorY;

	private float videoTime;

	public float movieVolume = 1f;

	private int width = 78;

	private int height = 22;

	public float Contrast = 0.35f;

	private float progressBarFade = 1f;

	public bool drawVideo = true;

	public bool allowInteraction = true;

	public APPvideo(string videoName, bool loop = true, float volume = 1f, float fadeinTime = 0f)
		: base("video-player")
	{
		text = AddSubView(new SHGUItext("", 1, 1)) as SHGUItext;
		// At 156x45, sampling at twice the column and row of a 78x22 grid stays in bounds, since
		// the largest y read is 22*2 = 44.
		texReadEven = new Texture2D(156, 45);
		texReadOdd = new Texture2D(156, 45);
		movieCamera = GameObject.Find("MovieCamera").GetComponent<Camera>();
		movieRT = Resources.Load("MovieRT", typeof(RenderTexture)) as RenderTexture;
		audio = SHGUI.current.gameObject.AddComponent<AudioSource>();
		player = SHGUI.current.gameObject.AddComponent<VideoPlayer>();
		player.source = VideoSource.VideoClip;
		player.clip = Resources.Load("Movies/" + videoName, typeof(VideoClip)) as VideoClip;
		player.renderMode = VideoRenderMode.RenderTexture;
		player.targetTexture = movieRT;
		player.targetCamera = movieCamera;
		player.audioOutputMode = VideoAudioOutputMode.AudioSource;
		player.SetTargetAudioSource(0, audio);
		player.isLooping = loop;
		player.aspectRatio = VideoAspectRatio.FitOutside;
		movieVolume = volume;
		volumeFadeinTime = fadeinTime;
		// Volume starts silent, and OnEnter fades it up to movieVolume over volumeFadeinTime.
		audio.volume = 0f;
		audio.outputAudioMixerGroup = AudioManager.Instance.mixerMaster;
		audio.Play();
		player.Play();
		movieCamera.enabled = true;
		int margin = 10;
		progressBar = AddSubView(new SHGUIprogressbar(margin, 17, SHGUI.current.resolutionX - margin * 2)) as SHGUIprogressbar;
	}

	public override void OnEnter()
	{
		audio.Play();
		player.Play();
		AudioManager.Instance.FadeInAudio(audio.gameObject, volumeFadeinTime, movieVolume);
	}

	public override void Kill()
	{
		// The fadingOut guard keeps the components from being stopped and destroyed twice.
		if (!fadingOut)
		{
			audio.Stop();
			player.Stop();
			UnityEngine.Object.Destroy(audio);
			UnityEngine.Object.Destroy(player);
			base.Kill();
		}
	}

	public override void ReactToInputKeyboard(SHGUIinput key)
	{
		if (!fadingOut)
		{
			if (!allowInteraction)
			{
				return;
			}
			if (key == SHGUIinput.left)
			{
				ShowProgressBar();
			}
			if (key == SHGUIinput.right)
			{
				ShowProgressBar();
			}
			if (key == SHGUIinput.esc)
			{
				SHGUI.current.PopView();
			}
			if (key == SHGUIinput.enter)
			{
				SHGUI.current.PopView();
			}
		}
	}

	private void ShowProgressBar()
	{
		progressBarFade = 0f;
	}

	public override void ReactToInputMouse(int x, int y, bool clicked, SHGUIinput scroll)
	{
		if (!fadingOut)
		{
			if (!allowInteraction)
			{
				return;
			}
			// Any cursor movement or click flashes the progress bar; the position is stored after
			// the comparison.
			if (x != lastCursorX || y != lastCursorY || clicked)
			{
				ShowProgressBar();
			}
			lastCursorX = x;
			lastCursorY = y;
			if (clicked)
			{
				SHGUI.current.PopView();
			}
		}
	}

	public override void Update()
	{
		videoTime += UnityEngine.Time.unscaledDeltaTime;
		// Unity's bool conversion is false once Kill has destroyed the player, which keeps
		// progress from being read after that point.
		if ((bool)player)
		{
			// For example, 30 s into a 120 s clip gives 0.25.
			progressBar.currentProgress = (float)(player.time / player.clip.length);
		}
		base.Update();
	}

	public override void Redraw(int offx, int offy)
	{
		base.Redraw(offx, offy);
		if (drawVideo)
		{
			// ReadPixels copies from the active RenderTexture, so the movie texture is made active
			// here and reset to null afterwards.
			RenderTexture.active = movieRT;
			frameCounter++;
			// The read alternates between two textures, and the drawing loop samples the other
			// one, so each draw shows the frame read on the previous Redraw.
			if (frameCounter % 2 == 0)
			{
				texReadEven.ReadPixels(new Rect(0f, 0f, 156f, 45f), 0, 0);
				texReadEven.Apply();
			}
			else
			{
				texReadOdd.ReadPixels(new Rect(0f, 0f, 156f, 45f), 0, 0);
				texReadOdd.Apply();
			}
			// Texture y runs bottom-up, so rows go from height down to 1 and map to screen y
			// height - row + 1; row 22 draws at y 1. Columns are shifted left by 7.
			for (int row = height; row > 0; row--)
			{
				for (int i = 0; i < width; i++)
				{
					Texture2D source = null;
					source = ((frameCounter % 2 != 0) ? texReadEven : texReadOdd);
					Color topLeft = source.GetPixel(i * 2, row * 2);
					topLeft = AverageAndContrast(topLeft);
					bool isRed = topLeft.r > topLeft.g * 2.5f && topLeft.r > topLeft.b * 2.5f && topLeft.r > 0.25f;
					// Brighter cells get a lower shade: alpha 0.95 gives 0.7, truncated to 0 and
					// drawn as the first character, while alpha 0.5 gives 7, clamped to 1.
					int shade = (int)(14f - topLeft.a * 14f);
					shade = UnityEngine.Mathf.Clamp(shade, 0, asciiChars.Length - 1);
					char character = asciiChars[shade];
					char col = ((shade > 6) ? 'z' : 'w');
					col = ((!isRed) ? col : 'r');
					SHGUI.current.SetPixelFront(character, i + 1 - 8, height - row + 1, col);
					if (isRed)
					{
						// Red cells get a red hi-fi color at three times their brightness; the
						// other cells get a grey of their brightness.
						SHGUI.current.SetHiFiColorFront(new Color(3f * topLeft.a, 0f, 0f, 1f), i + 1 - 8, height - row + 1);
					}
					else
					{
						SHGUI.current.SetHiFiColorFront(new Color(topLeft.a, topLeft.a, topLeft.a, 1f), i + 1 - 8, height - row + 1);
					}
				}
			}
			RenderTexture.active = null;
		}
		progressBar.Redraw(x + offx, y + offy);
		// ShowProgressBar resets this to 0, and it then falls by 5 per second before being passed
		// to PunchIn.
		progressBarFade -= UnityEngine.Time.unscaledDeltaTime * 5f;
		progressBar.PunchIn(progressBarFade);
		APPFRAME.Redraw(offx, offy);
	}

	/// <summary>
	/// Alpha becomes the mean of r, g and b, and each value is then stretched around 0.5 by 1 +
	/// Contrast. With Contrast 0.35, a mean of 0.8 becomes 0.3*1.35 + 0.5 = 0.905. Nothing clamps
	/// the results, so they can fall outside 0..1.
	/// </summary>
	private Color AverageAndContrast(Color c)
	{
		Color result = c;
		result.a = (c.r + c.g + c.b) / 3f;
		result.r = c.r;
		result.g = c.g;
		result.b = c.b;
		result.r = (result.r - 0.5f) * (Contrast + 1f) + 0.5f;
		result.g = (result.g - 0.5f) * (Contrast + 1f) + 0.5f;
		result.b = (result.b - 0.5f) * (Contrast + 1f) + 0.5f;
		result.a = (result.a - 0.5f) * (Contrast + 1f) + 0.5f;
		return result;
	}
}
