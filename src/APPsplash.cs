/*
 * Plays the SUPER HOT splash sequence. A queue of tokens is consumed one every SHSpeed seconds,
 * once the view has fully faded in and the start delay has passed. Tokens starting with % show a
 * full overlay word with its sound, tokens starting with $ play a sound and show named ASCII art
 * (or the full word after a click), and any other token appears as centred temporary text. Enter
 * or a mouse click clears the overlays, starts the loading sounds and kills the view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Video;

public class APPsplash : SHGUIview
{

	/// <summary>
	/// The queue is built front to back and consumed from index 0, so the 50000 pairs of % tokens
	/// come before the plain words and the $ tokens.
	/// </summary>
	public APPsplash()
	{
		textQueue = new List<string>();
		for (int i = 0; i < 50000; i++)
		{
			textQueue.Add("%supersmall");
			textQueue.Add("%hotsmall");
		}
		textQueue.Add("super");
		textQueue.Add("hot");
		textQueue.Add("SUPER");
		textQueue.Add("HOT");
		textQueue.Add("$hotsmall-5");
		textQueue.Add("$supersmall-5");
		textQueue.Add("$hotsmall-5");
		textQueue.Add("$supersmall-5");
		textQueue.Add("$hotsmall-7");
		textQueue.Add("$supersmall-7");
		textQueue.Add("$hotsmall-11");
		textQueue.Add("$supersmall-9");
		textQueue.Add("$hotsmall-13");
		textQueue.Add("$supersmall-9");
		textQueue.Add("$hotsmall-13");
		textQueue.Add("$supersmall-9");
		textQueue.Add("$hotsmall-13");
		for (int j = 0; j < 100; j++)
		{
			textQueue.Add("%s");
			textQueue.Add("%h");
			textQueue.Add("%s");
			textQueue.Add("%h");
			textQueue.Add("%s");
			textQueue.Add("%h");
			textQueue.Add("%s");
			textQueue.Add("%h");
			textQueue.Add("%s");
			textQueue.Add("%h");
			textQueue.Add("%s");
			textQueue.Add("%h");
			textQueue.Add("%s");
			textQueue.Add("%h");
		}
		allowCursorDraw = false;
	}

	private List<string> textQueue;

	private int counter;

	private SHGUIview instructions;

	private SHGUIview frame;

	private bool CLICKED;

	private bool ticker;

	private float waiter = 1f;

	private float startDelay = 3f;

	public float SHSpeed = 2f;

	/// <summary>
	/// Skips the 3 s wait that follows the fade-in.
	/// </summary>
	public void SetNoDelayAtStart()
	{
		startDelay = 0f;
	}

	public override void Update()
	{
		// waiter runs down every frame, even during fade-in and the start delay, so the first
		// token fires as soon as the delay ends.
		waiter -= Time.unscaledDeltaTime;
		TextManager.THIS.Active = true;
		base.Update();
		if (fade >= 0.999f)
		{
			startDelay -= Time.unscaledDeltaTime;
			if (startDelay <= 0f)
			{
				if (waiter < 0f)
				{
					if (instructions != null)
					{
						instructions.PunchIn(0.75f);
					}
					// The connect subtitle is shown once, on the third token step.
					if (counter == 2)
					{
						TextManager.SetSubtitle(LocalizationManager.Instance.GetLocalized("CONNECT_TO_HOST_INPUT"), true, true);
					}
					// waiter is reset before AddTempText reads it, so temporary text lasts 0.8 ×
					// SHSpeed, which is 1.6 s by default.
					waiter = SHSpeed;
					if (this.textQueue.Count > 0)
					{
						// The second character picks SUPER for 's' and HOT for anything else.
						if (this.textQueue[0][0].Equals('%'))
						{
							if (this.textQueue[0][1].Equals('s'))
							{
								fullSUPER();
							}
							else
							{
								fullHOT();
							}
						}
						else if (this.textQueue[0][0].Equals('$'))
						{
							// Before a qualifying click, a $ token plays the word's sound and
							// shows the ASCII art named by the rest of the token, so "$hotsmall-5"
							// looks up "hotsmall-5"; after the click, the full overlay word is
							// shown instead.
							if (!CLICKED)
							{
								if (this.textQueue[0][1].Equals('s'))
								{
									this.audioSUPER();
								}
								else if (this.textQueue[0][1].Equals('h'))
								{
									this.audioHOT();
								}
								this.AddTempText(SHGUI.current.GetASCIIartByName(this.textQueue[0].Substring(1, this.textQueue[0].Length - 1)), waiter * 0.8f);
							}
							else if (this.textQueue[0][1].Equals('s'))
							{
								this.fullSUPER();
							}
							else if (this.textQueue[0][1].Equals('h'))
							{
								this.fullHOT();
							}
						}
						else
						{
							this.AddTempText(this.textQueue[0], waiter * 0.8f);
						}
						this.textQueue.RemoveAt(0);
					}
					// counter counts token steps, including steps taken after the queue is empty.
					counter++;
				}
			}
		}
	}

	/// <summary>
	/// The overlay word is empty, so only the sound plays; the SUPER variants also fade
	/// terminal_loop, while the HOT variants do not.
	/// </summary>
	public void audioSUPER()
	{
		List<OverlayWord> list = new List<OverlayWord>();
		AudioClip sound = AudioManager.AudioClips["Sounds/Source/super2"];
		AudioManager.Instance.FindObjectAndFade("terminal_loop", 0f, 0.1f, true, false);
		list.Add(new OverlayWord("").SetAnimationType(TextOverlayAnimationTypes.NoEffect, 1f).SetFont(TextOverlayFonts.RobotoThin).SetAudio(sound).SetSizeScale(0.8f).SetColor(Color.white).SetBlackFading(false));
		TextManager.Display(list.ToArray(), null);
	}

	public void audioHOT()
	{
		List<OverlayWord> list = new List<OverlayWord>();
		AudioClip sound = AudioManager.AudioClips["Sounds/Source/hot2"];
		list.Add(new OverlayWord("").SetAnimationType(TextOverlayAnimationTypes.NoEffect, 1f).SetFont(TextOverlayFonts.RobotoBold).SetAudio(sound).SetSizeScale(0.8f).SetColor(Color.white).SetBlackFading(false));
		TextManager.Display(list.ToArray(), null);
	}

	/// <summary>
	/// Same as the audio-only variant, except it shows the word and uses an animation value of 2
	/// instead of 1.
	/// </summary>
	public void fullSUPER()
	{
		List<OverlayWord> list = new List<OverlayWord>();
		AudioClip sound = AudioManager.AudioClips["Sounds/Source/super2"];
		AudioManager.Instance.FindObjectAndFade("terminal_loop", 0f, 0.1f, true, false);
		list.Add(new OverlayWord("SUPER").SetAnimationType(TextOverlayAnimationTypes.NoEffect, 2f).SetFont(TextOverlayFonts.RobotoThin).SetAudio(sound).SetSizeScale(0.8f).SetColor(Color.white).SetBlackFading(false));
		TextManager.Display(list.ToArray(), null);
	}

	public void fullHOT()
	{
		List<OverlayWord> list = new List<OverlayWord>();
		AudioClip sound = AudioManager.AudioClips["Sounds/Source/hot2"];
		list.Add(new OverlayWord("HOT").SetAnimationType(TextOverlayAnimationTypes.NoEffect, 2f).SetFont(TextOverlayFonts.RobotoBold).SetAudio(sound).SetSizeScale(0.8f).SetColor(Color.white).SetBlackFading(false));
		TextManager.Display(list.ToArray(), null);
	}

	private void AddTempText(string t, float removeAfter)
	{
		SHGUItempview shguitempview = new SHGUItempview(removeAfter);
		SHGUItext shguitext = new SHGUItext(t, 1, 1, 'w', false);
		shguitempview.AddSubView(shguitext);
		// Centres the text block on screen from its line length and line count.
		shguitempview.x = SHGUI.current.resolutionX / 2 - shguitext.GetLineLength() / 2 - 2;
		shguitempview.y = SHGUI.current.resolutionY / 2 - shguitext.CountLines() / 2 - 2;
		shguitext.PunchIn(0.9f);
		AddSubView(shguitempview);
	}

	public override void ReactToInputKeyboard(SHGUIinput key)
	{
		// Enter ends the splash even while it is fading out, unlike a mouse click.
		if (key == SHGUIinput.enter)
		{
			TextManager.THIS.Clear();
			AudioManager.Instance.PlayClip(AudioManager.AudioClips["Sounds/Source/R_Terminal_LoadingC"], null, AudioManager.LoadingSoundVolume, AudioManager.Instance.mixerInterfaceLoading, 128, true, false, true);
			AudioManager.Instance.PlayClip(AudioManager.AudioClips["CyberDevil"], null, 0.4f, AudioManager.Instance.mixerInterfaceLoading, 128, true, false, true);
			Kill();
		}
	}

	public override void ReactToInputMouse(int x, int y, bool clicked, SHGUIinput scroll)
	{
		if (fadingOut)
		{
			return;
		}
		if (clicked)
		{
			// A click counts as CLICKED only after five token steps; either way, the same click
			// ends the splash below.
			if (counter >= 5)
			{
				CLICKED = true;
			}
		}
		if (clicked)
		{
			AudioManager.Instance.PlayClip(AudioManager.AudioClips["Sounds/Source/R_Terminal_LoadingC"], null, AudioManager.LoadingSoundVolume, AudioManager.Instance.mixerInterfaceLoading, 128, true, false, true);
			AudioManager.Instance.PlayClip(AudioManager.AudioClips["CyberDevil"], null, 0.4f, AudioManager.Instance.mixerInterfaceLoading, 128, true, false, true);
			Kill();
			TextManager.THIS.Clear();
		}
	}
}
