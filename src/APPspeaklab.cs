/*
 * Stacks prompters, chat windows and choices in a vertically centred column and draws pulsing bars
 * behind them, one bar per screen row, mirrored left and right of x. The Add methods record each
 * view in views and lastView. Update lays the views out, pushes out the bars under the rows they
 * occupy, then smooths and eases the bar widths and sets sound levels from the widest bar. Punch
 * widens every bar briefly and starts a ripple in volumeHistory that spreads out from row 12 as it
 * ages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.XPath;
using UnityEngine;

public class APPspeaklab : SHGUIview
{

	public APPspeaklab()
	{
		allowCursorDraw = false;
		views = new List<SHGUIview>();
		centeringContainter = new SHGUIview();
		AddSubView(centeringContainter);
		overrideFadeInSpeed = 0.1f;
		x = 32;
		y = 12;
		currentWidths = new List<float>();
		targetWidths = new List<float>();
		volumeHistory = new List<float>();
		// There is one width per screen row, and Update and Redraw index bars by row, so both
		// lists must keep this length.
		for (int i = 0; i < SHGUI.current.resolutionY; i++)
		{
			currentWidths.Add(0f);
			targetWidths.Add(0f);
		}
		backgroundRisingVolume = AudioManager.Instance.PlayClip(AudioManager.AudioClips["ApproachingBackground"], null, 0f, AudioManager.Instance.mixerInterfaceSFX, 128, true, true, true);
	}

	public void ClearViews(float openingSpeedAfterwards = 16f)
	{
		SoftClear();
		// openingSpeed divides the easing step in Update, so the default 16 moves bars a sixteenth
		// of the remaining gap per frame instead of jumping as at the initial 1.
		openingSpeed = openingSpeedAfterwards;
	}

	/// <summary>
	/// Kills every tracked view, zeroes the targets and starts a new list, then punches so the
	/// collapse is visible and audible.
	/// </summary>
	public void SoftClear()
	{
		for (int i = 0; i < views.Count; i++)
		{
			views[i].Kill();
		}
		for (int j = 0; j < targetWidths.Count; j++)
		{
			targetWidths[j] = 0f;
		}
		views = new List<SHGUIview>();
		Punch();
	}

	/// <summary>
	/// Completion is read per view type (prompter finished, chat finished, or choice marked for
	/// removal); any other view, or none, counts as not complete.
	/// </summary>
	public bool IsLastViewComplete()
	{
		if (lastView is SHGUIprompter)
		{
			return (lastView as SHGUIprompter).IsFinished();
		}
		if (lastView is SHGUIguruchatwindow)
		{
			return (lastView as SHGUIguruchatwindow).finished;
		}
		return lastView is SHGUIsimplechoice && (lastView as SHGUIsimplechoice).remove;
	}

	public SHGUIprompter AddPrompter(string content)
	{
		SHGUIprompter shguiprompter = new SHGUIprompter(0, 0, 'w');
		shguiprompter.SetInput(content, true);
		shguiprompter.DrawSpaces = true;
		shguiprompter.maxLineLength = 64;
		shguiprompter.DisregardParentsFadeSpeeds = true;
		centeringContainter.AddSubView(shguiprompter);
		views.Add(shguiprompter);
		lastView = shguiprompter;
		shguiprompter.thisConsoleCallback = delegate()
		{
			Punch();
		};
		return shguiprompter;
	}

	public SHGUIguruchatwindow AddChat(string content, bool interactive)
	{
		SHGUIguruchatwindow shguiguruchatwindow = new SHGUIguruchatwindow(null);
		if (interactive)
		{
			shguiguruchatwindow.SetInteractive();
		}
		shguiguruchatwindow.SetContent(content);
		shguiguruchatwindow.SetWidth(64);
		centeringContainter.AddSubView(shguiguruchatwindow);
		shguiguruchatwindow.textElement.thisConsoleCallback = delegate()
		{
			Punch();
		};
		shguiguruchatwindow.DisregardParentsFadeSpeeds = true;
		views.Add(shguiguruchatwindow);
		lastView = shguiguruchatwindow;
		// An interactive chat punches at once; otherwise punches come only through the text
		// callback.
		if (interactive)
		{
			Punch();
		}
		return shguiguruchatwindow;
	}

	public SHGUIsimplechoice AddSpoilerChoice()
	{
		SHGUIsimplechoice shguisimplechoice = new SHGUIsimplechoice(0, 0);
		shguisimplechoice.DisregardParentsFadeSpeeds = true;
		views.Add(shguisimplechoice);
		centeringContainter.AddSubView(shguisimplechoice);
		lastView = shguisimplechoice;
		return shguisimplechoice;
	}

	/// <summary>
	/// generalPunchUp adds 3 columns to every bar and decays in Update, and the +1 at history slot
	/// 0 becomes the ripple; silent skips only the sound.
	/// </summary>
	public void Punch(bool silent = false, bool ApproachingBrainScan = false)
	{
		generalPunchUp = 3f;
		if (volumeHistory.Count == 0)
		{
			volumeHistory.Add(0f);
		}
		volumeHistory[0] += 1f;
		string text = "ApproachingPunch";
		AudioSource audioSource = null;
		if (ApproachingBrainScan)
		{
			text = "ApproachingBrainScan";
		}
		if (!silent)
		{
			audioSource = AudioManager.Instance.PlayClip(AudioManager.AudioClips[text], null, 1f, AudioManager.Instance.mixerInterfaceSFX, 128, true, false, true);
			if (ApproachingBrainScan)
			{
				audioSource.gameObject.AddComponent<RandomizePitchOnStart>().PitchRandomization = 0.1f;
			}
		}
	}

	public void PunchNoHistoryVolume()
	{
		// Gives a stronger widening of 10 columns, with no ripple and no sound.
		generalPunchUp = 10f;
	}

	public override void Update()
	{
		// The first pass assigns rows top-down: 1 for a prompter, 3 for a chat and 2 for a choice,
		// each centred by half its width, except choices, which stay at x 0.
		int stackRow = 0;
		for (int i = 0; i < views.Count; i++)
		{
			SHGUIprompter shguiprompter = views[i] as SHGUIprompter;
			if (shguiprompter != null)
			{
				shguiprompter.x = -(shguiprompter.GetLineLength() / 2);
				shguiprompter.y = stackRow;
				stackRow++;
			}
			else
			{
				SHGUIguruchatwindow shguiguruchatwindow = views[i] as SHGUIguruchatwindow;
				if (shguiguruchatwindow != null)
				{
					shguiguruchatwindow.x = -(shguiguruchatwindow.width / 2);
					shguiguruchatwindow.y = stackRow;
					stackRow += 3;
				}
				else
				{
					SHGUIsimplechoice shguisimplechoice = views[i] as SHGUIsimplechoice;
					if (shguisimplechoice != null)
					{
						shguisimplechoice.x = 0;
						shguisimplechoice.y = stackRow;
						stackRow += 2;
					}
				}
			}
		}
		// Moving the container up by half the total rows centres the column on y; for example, two
		// chats (6 rows) give an offset of -3.
		int stackOffset = -(stackRow / 2);
		if (views.Count > 0)
		{
			centeringContainter.y = stackOffset;
		}
		stackRow = 0;
		// The second pass pushes the bar under each occupied row out to at least half the view's
		// width plus 5, and gives a chat's middle row 2 more.
		for (int j = 0; j < views.Count; j++)
		{
			int widthForView = GetWidthForView(views[j]);
			SHGUIprompter shguiprompter2 = views[j] as SHGUIprompter;
			if (shguiprompter2 != null)
			{
				SetWidth(stackRow, stackOffset, widthForView);
				stackRow++;
			}
			else
			{
				SHGUIguruchatwindow shguiguruchatwindow2 = views[j] as SHGUIguruchatwindow;
				if (shguiguruchatwindow2 != null)
				{
					SetWidth(stackRow, stackOffset, widthForView);
					SetWidth(stackRow + 1, stackOffset, widthForView + 2);
					SetWidth(stackRow + 2, stackOffset, widthForView);
					stackRow += 3;
				}
				else if (views[j] is SHGUIsimplechoice)
				{
					stackRow += 2;
				}
			}
		}
		int closedWidth = -1;
		// Smoothing reads from a snapshot, so averaging never sees values changed in this pass;
		// with no views every row is set to -1 and the bars close.
		List<float> list = new List<float>(currentWidths);
		if (views.Count == 0)
		{
			for (int k = 0; k < list.Count; k++)
			{
				list[k] = (float)closedWidth;
			}
		}
		// The punch decays by a twelfth per frame, for example from 3 to 2.75.
		generalPunchUp += (0f - generalPunchUp) / 12f;
		list[0] = (float)closedWidth;
		list[list.Count - 1] = (float)closedWidth;
		targetWidths[0] = (float)closedWidth;
		targetWidths[targetWidths.Count - 1] = (float)closedWidth;
		// Each target is the mean of its row and its direct neighbours: a snapshot of -1, 10, 10
		// gives row 1 a target of 19/3, about 6.3. Edge rows average only two values.
		for (int l = 0; l < targetWidths.Count; l++)
		{
			float widthSum = 0f;
			int rowsSummed = 0;
			for (int m = 0; m < targetWidths.Count; m++)
			{
				if (Mathf.Abs(m - l) < 2)
				{
					widthSum += list[m];
					rowsSummed++;
				}
			}
			targetWidths[l] = widthSum / (float)rowsSummed;
		}
		for (int n = 0; n < currentWidths.Count; n++)
		{
			// Eases each bar toward its target by 1/openingSpeed of the gap per frame.
			currentWidths[n] += (targetWidths[n] - currentWidths[n]) / openingSpeed;
		}
		float widestBar = 0f;
		for (int barIndex = 0; barIndex < currentWidths.Count; barIndex++)
		{
			if (currentWidths[barIndex] > widestBar)
			{
				widestBar = currentWidths[barIndex];
			}
		}
		if (loadingSound == null)
		{
			loadingSound = AudioManager.Instance.FindAudioSourceOnScene("R_Terminal_LoadingC");
			for (int sourceIndex = 0; sourceIndex < loadingSound.Count; sourceIndex++)
			{
				loadingSound[sourceIndex].bypassEffects = false;
				loadingSound[sourceIndex].gameObject.AddComponent<AudioLowPassFilter>().cutoffFrequency = 10000f;
			}
		}
		if (fillingSound == null)
		{
			fillingSound = AudioManager.Instance.PlayClip(AudioManager.AudioClips["SpeakLabFilling"], null, 0f, null, 128, false, true, true);
		}
		if (fillingSound != null)
		{
			// Filling volume grows with the widest bar and reaches its 0.2 cap at width 24; width
			// 12 gives 0.1.
			fillingSound.volume = Mathf.Clamp(widestBar / 24f * 0.2f, 0f, 0.2f);
		}
		for (int sourceIndex = 0; sourceIndex < loadingSound.Count; sourceIndex++)
		{
			// Wider bars quieten and muffle the loading sound: width 12 halves its volume (floor
			// 0.05) and puts the cutoff at 5000 Hz (floor 1000).
			loadingSound[sourceIndex].volume = Mathf.Clamp(AudioManager.LoadingSoundVolume - AudioManager.LoadingSoundVolume * (widestBar / 24f), 0.05f, AudioManager.LoadingSoundVolume);
			loadingSound[sourceIndex].gameObject.GetComponent<AudioLowPassFilter>().cutoffFrequency = Mathf.Clamp(10000f - 10000f * (widestBar / 24f), 1000f, 10000f);
		}
		volumeHistoryWaiter -= Time.unscaledDeltaTime;
		// Every 0.024 s the history gains an empty front slot and keeps at most 12, so each punch
		// moves one slot outward per step.
		if (volumeHistoryWaiter < 0f)
		{
			volumeHistoryWaiter = 0.024f;
			volumeHistory.Insert(0, 0f);
			if (volumeHistory.Count > 12)
			{
				volumeHistory.RemoveAt(12);
			}
		}
		// Slot s feeds rows 12-s and 12+s, skipping the first and last rows, so a pulse widens the
		// bars symmetrically around row 12.
		for (int slot = 0; slot < volumeHistory.Count; slot++)
		{
			int upperRow = Mathf.Abs(12 - slot);
			if (upperRow > 0 && upperRow < currentWidths.Count - 1)
			{
				currentWidths[upperRow] += volumeHistory[slot];
			}
			int lowerRow = Mathf.Abs(12 + slot);
			if (lowerRow > 0 && lowerRow < currentWidths.Count - 1)
			{
				currentWidths[lowerRow] += volumeHistory[slot];
			}
		}
		base.Update();
	}

	/// <summary>
	/// Maps a layout row to a bar index through centre row 12 and the centring offset, ignores
	/// indexes outside the list, and only ever widens a bar.
	/// </summary>
	private void SetWidth(int i, int offset, float width)
	{
		int barIndex = i + 12 + offset;
		if (barIndex < 0)
		{
			return;
		}
		if (barIndex >= targetWidths.Count)
		{
			return;
		}
		if (currentWidths[i + 12 + offset] < width)
		{
			currentWidths[i + 12 + offset] = width;
		}
	}

	private int GetWidthForView(SHGUIview view)
	{
		if (view is SHGUIprompter)
		{
			return (int)((view as SHGUIprompter).GetLineLength() / 2) + 5;
		}
		if (view is SHGUIguruchatwindow)
		{
			return (view as SHGUIguruchatwindow).width / 2 + 5;
		}
		return 0;
	}

	public override void Redraw(int offx, int offy)
	{
		for (int i = 0; i < currentWidths.Count; i++)
		{
			// Bar length combines the eased width scaled by fade, the decaying punch and this
			// row's history pulse.
			int barLength = (int)(currentWidths[i] * fade);
			barLength += (int)generalPunchUp;
			barLength += GetVolumeForIndex(i);
			for (int j = 0; j < barLength; j++)
			{
				char c = ' ';
				if (j >= barLength - 1)
				{
					c = StringScrambler.GetGlitchChar();
				}
				// Cells are drawn the same distance left and right of x, and rows are offset so
				// the middle bar sits on y.
				SHGUI.current.SetPixelFront(c, x + j, y + i - currentWidths.Count / 2, 'w');
				SHGUI.current.SetPixelFront(c, x - j, y + i - currentWidths.Count / 2, 'w');
			}
		}
		base.Redraw(offx, offy);
	}

	private int GetVolumeForIndex(int i)
	{
		// The distance from row 12 picks the history slot, matching the rows Update feeds; rows
		// beyond the history length get 0.
		i = Mathf.Abs(i - 12);
		if (i < 0)
		{
			return 0;
		}
		if (i > volumeHistory.Count - 1)
		{
			return 0;
		}
		return (int)volumeHistory[i];
	}

	public List<SHGUIview> views;

	public SHGUIview centeringContainter;

	public List<float> currentWidths;

	public List<float> targetWidths;

	public List<float> volumeHistory;

	public SHGUIview lastView;

	private float openingSpeed = 1f;

	private float generalPunchUp;

	private float volumeHistoryWaiter;

	private AudioSource backgroundRisingVolume;

	private List<AudioSource> loadingSound;

	private AudioSource fillingSound;

	private float originalLoadingBackgroundValue;
}
