/*
 * Runs an alternating "SUPER"/"HOT" overlay clicker. Each press of the action input, or of Enter
 * on keyboard/mouse, shows the next word and advances counter through textQueue. Because counter
 * starts at -200, the first 200 presses return null and show the default words. Indices 0–8 then
 * show custom lines, 3998 null slots follow, and the last five entries are custom again. Presses
 * past the end show the defaults. After 1 s without input, looping instructions appear. Esc
 * restores the TextManager and crosshair state.
 */
using System;
using Assets.Scripts;
using System.Collections.Generic;
using InControl;
using InputSystem;
using UnityEngine;

public class APPshclicker : SHGUIview
{
	private List<string> textQueue;

	private bool wasTextManagerActive;

	private bool displayedInstructions;

	/// <summary>
	/// Negative start, so GetTextFromQueue returns null for the first 200 presses.
	/// </summary>
	private int counter = -200;

	private float noInteractionTimer = 1f;

	private bool unclicked = true;

	private bool clicker = true;

	public APPshclicker()
	{
		// The prior active state is kept so Esc can restore it after this view forces TextManager
		// on.
		wasTextManagerActive = TextManager.THIS.Active;
		TextManager.THIS.Active = true;
		textQueue = new List<string>();
		textQueue.Add("hope;your're");
		textQueue.Add("having");
		textQueue.Add("fun");
		textQueue.Add("fun");
		textQueue.Add("fun");
		textQueue.Add("clicking;through;this");
		textQueue.Add(":)");
		textQueue.Add("thanks for your;support!");
		textQueue.Add("alex - 29/07/2015");
		// 1999 iterations of two nulls give 3998 default-word presses between the two custom
		// blocks.
		for (int i = 0; i < 1999; i++)
		{
			textQueue.Add(null);
			textQueue.Add(null);
		}
		textQueue.Add("if you;reached;this far");
		textQueue.Add("you must be;one hell of a clicker");
		textQueue.Add("drop me a line");
		textQueue.Add("we'll figure;something out");
		textQueue.Add("alex@studio.example");
		allowCursorDraw = false;
		TextManager.THIS.CreateSHGUITextView();
		Crosshair2D.Instance.DisableHard();
		Crosshair2D.Instance.SetEnabled(false);
	}

	public override void Update()
	{
		// While fading out, subtitles and text are cleared each frame and input is ignored.
		if (fadingOut)
		{
			TextManager.ClearSubtitleQueue();
			TextManager.SetSubtitle("", overRide: true, clear: true);
			TextManager.THIS.Clear();
			return;
		}
		// This is edge-triggered: one press advances once until no bit of mask 12 is set, which
		// re-arms unclicked.
		if (((int)SHInput.general.GetInput().skipButton & 12) > 0)
		{
			if (unclicked)
			{
				DisplayNext();
				unclicked = false;
			}
		}
		else
		{
			unclicked = true;
		}
		noInteractionTimer -= Time.unscaledDeltaTime;
		// displayedInstructions stops the instruction subtitles from being queued again every
		// frame until a press resets it.
		if (noInteractionTimer < 0f && !displayedInstructions)
		{
			TextManager.ClearSubtitleQueue();
			TextManager.THIS.LoopSubtitles = true;
			TextManager.AddSubtitleToQueue("");
			string readableKeyName = SHGame.Instance.ControlsSettings.GetReadableKeyName("Action");
			TextManager.AddSubtitleToQueue(LocalizationManager.Instance.GetLocalized("CLICKER_NEXT_INPUT", readableKeyName));
			TextManager.AddSubtitleToQueue("");
			TextManager.AddSubtitleToQueue(LocalizationManager.Instance.GetLocalized("CLICKER_QUIT_INPUT"));
			displayedInstructions = true;
		}
	}

	private string GetTextFromQueue(int i)
	{
		if (i < 0 || i >= textQueue.Count)
		{
			return null;
		}
		return textQueue[i];
	}

	public void DisplayNext()
	{
		if (clicker)
		{
			// The queue entry for the current counter goes to whichever word is due. Null or empty
			// entries fall back to the default word.
			fullSUPER(GetTextFromQueue(counter));
		}
		else
		{
			fullHOT(GetTextFromQueue(counter));
		}
		// Each press hides the instructions and restarts the 1-second idle countdown.
		noInteractionTimer = 1f;
		displayedInstructions = false;
		TextManager.ClearSubtitleQueue();
		TextManager.SetSubtitle("", overRide: true, clear: true);
		counter++;
		// Toggling after the display makes presses alternate: SUPER first, then HOT, and so on.
		clicker = !clicker;
	}

	public void fullSUPER(string overrideText)
	{
		List<OverlayWord> list = new List<OverlayWord>();
		AudioClip clip = AudioManager.AudioClips["Sounds/Source/super2"];
		bool useCustomText = false;
		string text = "SUPER";
		if (!string.IsNullOrEmpty(overrideText))
		{
			text = overrideText;
			useCustomText = true;
		}
		list.Add(new OverlayWord(text).SetAnimationType(TextOverlayAnimationTypes.NoEffect, 2f).SetFont(TextOverlayFonts.RobotoThin).SetAudio(clip)
			.SetSizeScale(0.8f)
			.SetColor(Color.white)
			.SetBlackFading(isActive: false));
		if (useCustomText)
		{
			// Custom text is drawn in RobotoRegular instead of the default word's thin font.
			list[0].SetFont(TextOverlayFonts.RobotoRegular);
		}
		TextManager.Display(list.ToArray());
	}

	public void fullHOT(string overrideText)
	{
		List<OverlayWord> list = new List<OverlayWord>();
		AudioClip clip = AudioManager.AudioClips["Sounds/Source/hot2"];
		bool useCustomText = false;
		string text = "HOT";
		if (!string.IsNullOrEmpty(overrideText))
		{
			text = overrideText;
			useCustomText = true;
		}
		list.Add(new OverlayWord(text).SetAnimationType(TextOverlayAnimationTypes.NoEffect, 2f).SetFont(TextOverlayFonts.RobotoBold).SetAudio(clip)
			.SetSizeScale(0.8f)
			.SetColor(Color.white)
			.SetBlackFading(isActive: false));
		if (useCustomText)
		{
			list[0].SetFont(TextOverlayFonts.RobotoRegular);
		}
		TextManager.Display(list.ToArray());
	}

	public override void ReactToInputKeyboard(SHGUIinput key)
	{
		if (key == SHGUIinput.enter)
		{
			// Enter advances only when the active device is "Keyboard/Mouse". Other devices
			// advance through the skip-button bits polled in Update.
			if (InputManager.ActiveDevice.Name == "Keyboard/Mouse")
			{
				DisplayNext();
			}
		}
		else if (key == SHGUIinput.esc)
		{
			Kill();
			TextManager.THIS.Active = wasTextManagerActive;
			Crosshair2D.Instance.CancelDisableHard();
		}
	}

	public override void ReactToInputMouse(int x, int y, bool clicked, SHGUIinput scroll)
	{
	}
}
