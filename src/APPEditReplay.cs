/*
 * Runs a replay editing screen. Each frame, Update reads replay input, moves a mode state machine
 * and pushes the resulting playTrimmed flag into the current replay player, and Redraw paints a
 * one-row timeline before the child views. Holding the mark button slows playback and marks frames
 * for trimming; releasing it loops the marked clip, and a clip shorter than 0.2 seconds is
 * discarded. Update notices a mode change by comparing currentMode with previousMode, then
 * OnModeChanged swaps the centered instruction texts and moves the timeline row. Outside callers
 * report capture and upload progress through the public mode setters, and completion or a capture
 * error closes the screen after resetting text and trimming state.
 */
using System.Text;
using UnityEngine;

public class APPeditreplay : SHGUIview
{
	public EditReplayMode currentMode = EditReplayMode.TurboFresh;

	/// <summary>
	/// Mode seen on the previous Update; a difference from currentMode triggers OnModeChanged,
	/// after which Update copies currentMode here.
	/// </summary>
	public EditReplayMode previousMode;

	/// <summary>
	/// Counts down in unscaled seconds on every Update, but is only read in UploadError,
	/// UploadComplete and CapturingComplete, whose OnModeChanged branches reset it to 2.
	/// </summary>
	public float timer = 3f;

	/// <summary>
	/// Timeline row, also used to place the centered texts; OnModeChanged sets 18 for the editing
	/// modes and 20 for the capture and upload modes.
	/// </summary>
	private int timelineY = 18;

	/// <summary>
	/// Holds every view AddCenteredText returns, so OnModeChanged can kill the previous mode's
	/// texts through ClearCenteredTexts.
	/// </summary>
	public System.Collections.Generic.List<SHGUIview> centeredViews;

	private char standardColor = 'w';

	private char specialColor = 'w';

	/// <summary>
	/// Screen columns of the first and last trimmed timeline cells found by the latest
	/// DrawTimeline, or -1 when none; GlitchOutMarkedFrames flashes that span.
	/// </summary>
	private int lastMarkedFrameX = -1;

	private int firstMarkedFrameX = -1;

	/// <summary>
	/// Copied to the replay player at the end of each Update; while true, ReactToInputKeyboard
	/// ignores all keys.
	/// </summary>
	private bool playTrimmed;

	private int lastLoopCount = -1999;

	private bool marking;

	/// <summary>
	/// Whether a clip exists; it makes Update choose ClipPlayback instead of FullPlayback once
	/// marking stops.
	/// </summary>
	private bool didMarkSomething;

	/// <summary>
	/// Static, so it is shared by every instance; Update sets it in the capture and upload modes,
	/// and while it is set, marking, discarding, capturing and escape are ignored.
	/// </summary>
	public static bool interactionBlocked;

	private bool SubtitleBackgroundVisible;

	/// <summary>
	/// The single message shown by ShowBlinkMessage; any later call kills it first.
	/// </summary>
	private SHGUIview currentTempView;

	public APPeditreplay()
	{
		this.centeredViews = new System.Collections.Generic.List<SHGUIview>();
		this.allowCursorDraw = false;
		this.dontDrawViewsBelow = false;
		// A trimEnd that has moved off float.MaxValue means the player already holds a trim, so
		// the screen opens straight into looping that clip.
		if (BralarixPlayer.Current.trimEnd != float.MaxValue)
		{
			this.currentMode = EditReplayMode.ClipPlayback;
			this.didMarkSomething = true;
			this.playTrimmed = true;
		}
		TextManager.THIS.Clear();
	}

	private SHGUIview AddCenteredText(string msg, int y, char color, bool blinking = false, bool isTemp = false, float tempDestroyAfter = 2f)
	{
		// Centers with integer halves: on an 80-column screen a 10-character message gets x = 40 -
		// 5 = 35.
		SHGUIview shguiview = new SHGUItext(msg, SHGUI.current.resolutionX / 2 - msg.Length / 2, y, color, false);
		if (blinking)
		{
			SHGUIblinkview shguiblinkview = new SHGUIblinkview(0.4f);
			shguiblinkview.AddSubView(shguiview);
			// The list and the return value get the blink view, not the temp wrapper, so killing
			// them removes the text, while a temp wrapper also goes away on its own after
			// tempDestroyAfter seconds.
			if (!isTemp)
			{
				this.AddSubView(shguiblinkview);
			}
			else
			{
				SHGUItempview shguitempview = new SHGUItempview(tempDestroyAfter);
				shguitempview.AddSubView(shguiblinkview);
				this.AddSubView(shguitempview);
			}
			this.centeredViews.Add(shguiblinkview);
			return shguiblinkview;
		}
		if (!isTemp)
		{
			this.AddSubView(shguiview);
		}
		else
		{
			SHGUItempview shguitempview2 = new SHGUItempview(tempDestroyAfter);
			shguitempview2.AddSubView(shguiview);
			this.AddSubView(shguitempview2);
		}
		this.centeredViews.Add(shguiview);
		return shguiview;
	}

	private void ClearCenteredTexts()
	{
		for (int i = 0; i < this.centeredViews.Count; i++)
		{
			this.centeredViews[i].Kill();
		}
	}

	public override void Redraw(int offx, int offy)
	{
		// Drawing the timeline first recomputes the marked-column bounds on every redraw, before
		// the child views draw.
		this.DrawTimeline();
		base.Redraw(offx, offy);
	}

	private void DrawTimeline()
	{
		int columnCount = SHGUI.current.resolutionX - 1;
		// Example: with resolutionX 80 and a 7.9 s replay, columnCount is 79 and each column
		// covers 0.1 s; the loop runs i = 1..78, so screen column x shows time (x + 1) * 0.1.
		float secondsPerColumn = SHReplays.SHReplaysManager.Instance.ReplayTotalTime / (float)columnCount;
		bool playheadDrawn = false;
		int columnX = 0;
		int timelineRow = this.timelineY;
		char c = this.specialColor;
		// Reset on every draw so the bounds describe only the current trim.
		this.firstMarkedFrameX = -1;
		this.lastMarkedFrameX = -1;
		for (int i = 1; i < columnCount; i++)
		{
			bool inTrim = false;
			bool atOrPastPlayhead = false;
			float columnTime = (float)i * secondsPerColumn;
			// The extra secondsPerColumn keeps the column just past trimEnd marked, so a short trim between
			// two column times still shows.
			if (BralarixPlayer.Current.IsTrimmed && columnTime >= BralarixPlayer.Current.trimStart && columnTime <= BralarixPlayer.Current.trimEnd + secondsPerColumn)
			{
				inTrim = true;
			}
			// The playhead is drawn on the first column whose time reaches currentNormalizedTime.
			if (columnTime >= BralarixPlayer.Current.currentNormalizedTime)
			{
				atOrPastPlayhead = true;
			}
			if (!inTrim)
			{
				SHGUI.current.SetPixelFront('░', columnX, timelineRow, this.standardColor);
			}
			else
			{
				if (this.firstMarkedFrameX == -1)
				{
					this.firstMarkedFrameX = columnX;
				}
				this.lastMarkedFrameX = columnX;
				SHGUI.current.SetPixelFront('█', columnX, timelineRow, this.specialColor);
			}
			// c colors the playhead: the special color while marking or capturing, otherwise the
			// standard one.
			if (!this.marking)
			{
				c = this.standardColor;
			}
			else
			{
				c = this.specialColor;
			}
			// While capturing, glitch characters fill the columns already played: only the trimmed
			// ones if a clip exists, else every played column.
			if (this.currentMode == EditReplayMode.Capturing)
			{
				c = this.specialColor;
				if (this.didMarkSomething)
				{
					if (inTrim && !atOrPastPlayhead)
					{
						SHGUI.current.SetPixelFront(StringScrambler.GetGlitchChar(), columnX, timelineRow, this.specialColor);
					}
				}
				else if (!atOrPastPlayhead)
				{
					SHGUI.current.SetPixelFront(StringScrambler.GetGlitchChar(), columnX, timelineRow, this.specialColor);
				}
			}
			if (atOrPastPlayhead && !playheadDrawn)
			{
				playheadDrawn = true;
				SHGUI.current.SetPixelFront('|', columnX, timelineRow - 1, c);
				SHGUI.current.SetPixelFront('|', columnX, timelineRow + 1, c);
				if (this.marking)
				{
					SHGUI.current.SetPixelFront(StringScrambler.GetGlitchChar(), columnX, timelineRow, this.specialColor);
				}
			}
			columnX++;
		}
		// No column reached the playhead time, so it goes on the last drawn column; columnX was
		// incremented once past it, hence the decrement.
		if (!playheadDrawn)
		{
			columnX--;
			SHGUI.current.SetPixelFront('|', columnX, timelineRow - 1, c);
			SHGUI.current.SetPixelFront('|', columnX, timelineRow + 1, c);
			if (this.marking)
			{
				SHGUI.current.SetPixelFront(StringScrambler.GetGlitchChar(), columnX, timelineRow, this.specialColor);
			}
		}
	}

	public override void Update()
	{
		base.Update();
		InputSystem.SHInputReplays.InputData input = InputSystem.SHInput.replays.GetInput();
		// While the view fades out, only the subtitle flag may change; input, mode logic and the
		// playTrimmed push are all skipped.
		if (this.fadingOut)
		{
			if (this.SubtitleBackgroundVisible && Utilities.CameraEffects.CameraEffectsManager.Instance["ShowSubtitle"] != null)
			{
				this.SubtitleBackgroundVisible = false;
			}
			return;
		}
		if (!this.SubtitleBackgroundVisible && Utilities.CameraEffects.CameraEffectsManager.Instance["ShowSubtitle"] != null)
		{
			this.SubtitleBackgroundVisible = true;
		}
		// Mode changes made later in this Update, and those from the public setters, reach
		// OnModeChanged on the next frame.
		if (this.currentMode != this.previousMode)
		{
			this.OnModeChanged();
		}
		this.previousMode = this.currentMode;
		if (this.currentMode == EditReplayMode.CapturingPrepare || this.currentMode == EditReplayMode.Capturing || this.currentMode == EditReplayMode.CapturingComplete || this.currentMode == EditReplayMode.Uploading || this.currentMode == EditReplayMode.UploadComplete || this.currentMode == EditReplayMode.UploadError)
		{
			APPeditreplay.interactionBlocked = true;
			// With a null message this only removes any pending blink message.
			this.ShowBlinkMessage(null);
		}
		else
		{
			APPeditreplay.interactionBlocked = false;
		}
		this.timer -= Time.unscaledDeltaTime;
		if (this.currentMode == EditReplayMode.UploadError && this.timer < 0f)
		{
			this.currentMode = EditReplayMode.TurboFresh;
		}
		// Two seconds after a completion mode starts, the screen tears down the same way
		// CaptureError does.
		if ((this.currentMode == EditReplayMode.UploadComplete || this.currentMode == EditReplayMode.CapturingComplete) && this.timer < 0f)
		{
			this.DiscardClip();
			TextManager.ClearSubtitleSHGUIQueue();
			TextManager.ClearStatic();
			this.Kill();
			if (!LevelSetup.IsEndless)
			{
				LevelFlowControl.Instance.StartGallaRixGallaRixAnimation();
			}
			Assets.Scripts.Utilities.Replays.KillstagramController.Instance.BackToEnding();
		}
		if (!APPeditreplay.interactionBlocked)
		{
			// Pressing the mark button starts marking; its release, a replay loop or DiscardClip end it.
			if ((input.markTimeBtn & InputSystem.SHInput.ButtonState.down) > 0)
			{
				this.marking = true;
			}
			if ((input.markTimeBtn & InputSystem.SHInput.ButtonState.up) > 0)
			{
				this.ShowBlinkMessage(null);
				if (this.marking)
				{
					this.playTrimmed = true;
					this.StopMarking();
				}
			}
			// Every frame while marking, the current frame is marked with a 0.032 window at 0.3
			// playback speed.
			if (this.marking)
			{
				this.currentMode = EditReplayMode.Recording;
				this.playTrimmed = false;
				this.didMarkSomething = true;
				BralarixPlayer.Current.playbackSpeedMultiplier = 0.3f;
				BralarixPlayer.Current.MarkCurrentFrameForTrimming(0.032f);
				// Reaching the replay's end while marking closes the clip as if the button had
				// been released.
				if (BralarixPlayer.Current.replayLooped)
				{
					this.playTrimmed = true;
					this.StopMarking();
				}
			}
			else if (this.didMarkSomething)
			{
				this.currentMode = EditReplayMode.ClipPlayback;
				// Example: trimStart 1.0 and trimEnd 1.15 give 0.15 < 0.2, so the clip is
				// discarded; with didMarkSomething cleared, the next frame's else branch turns
				// ClipPlayback into FullPlayback.
				if (BralarixPlayer.Current.trimEnd - BralarixPlayer.Current.trimStart < 0.2f)
				{
					this.DiscardClip();
				}
			}
			else if (this.currentMode != EditReplayMode.TurboFresh)
			{
				// TurboFresh is left only by marking, an existing clip, or capturing; other idle
				// modes settle on FullPlayback.
				this.currentMode = EditReplayMode.FullPlayback;
			}
			if (input.discardClip)
			{
				UnityEngine.Debug.LogError("DISCARDING CLIP ON BUTTON");
				this.DiscardClip();
			}
			if (input.startCapturing)
			{
				BralarixPlayer.Current.CaptureReplay();
			}
			// Checked every unblocked frame, so an active capture overrides whatever mode was
			// chosen above.
			if (BralarixPlayer.Current.capturingReplay)
			{
				this.currentMode = EditReplayMode.Capturing;
			}
		}
		// Sent every frame except while fading out, even when interaction is blocked.
		BralarixPlayer.Current.playTrimmed = this.playTrimmed;
	}

	private void DiscardClip()
	{
		this.marking = false;
		this.playTrimmed = false;
		this.didMarkSomething = false;
		BralarixPlayer.Current.ClearTrimming();
		// Runs after ClearTrimming but uses the bounds from the last DrawTimeline, so the flash
		// covers the columns that were on screen.
		this.GlitchOutMarkedFrames();
		APPeditreplay.interactionBlocked = false;
	}

	private void GlitchOutMarkedFrames()
	{
		if (this.lastMarkedFrameX == -1 || this.firstMarkedFrameX == -1)
		{
			return;
		}
		SHGUIview shguiview = new SHGUItempview(0.05f);
		StringBuilder stringBuilder = new StringBuilder();
		// The span excludes lastMarkedFrameX: bounds 10 and 14 give four blocks at x 10..13, and a
		// one-column trim builds an empty string.
		for (int i = this.firstMarkedFrameX; i < this.lastMarkedFrameX; i++)
		{
			stringBuilder.Append('█');
		}
		SHGUItext child = new SHGUItext(stringBuilder.ToString(), this.firstMarkedFrameX, this.timelineY, this.specialColor, false);
		shguiview.AddSubView(child);
		shguiview.PunchIn(1f);
		shguiview.overrideFadeOutSpeed = 0.5f;
		this.AddSubView(shguiview);
	}

	private void OnModeChanged()
	{
		// Each branch sets timelineY before placing texts relative to it, so both the old texts
		// and the old row are replaced.
		this.ClearCenteredTexts();
		string readableMovementKeys = Assets.Scripts.SHGame.Instance.ControlsSettings.GetReadableMovementKeys();
		if (this.currentMode == EditReplayMode.TurboFresh)
		{
			this.timelineY = 18;
			this.AddCenteredText("EDITREPLAY_PRESSAGAINFORFULL_INPUT".T(new string[0]), this.timelineY - 2, this.standardColor, false, false, 2f);
			this.AddCenteredText("EDITREPLAY_HOLDTOEDIT_INPUT".T(new string[0]), this.timelineY + 2, this.standardColor, false, false, 2f);
			this.AddCenteredText("EDITREPLAY_PLAYBACK_INPUT".T(new string[]
			{
				readableMovementKeys
			}), this.timelineY + 3, this.standardColor, false, false, 2f);
			this.AddCenteredText("EDITREPLAY_QUIT_INPUT".T(new string[0]), SHGUI.current.resolutionY - 1, this.standardColor, false, false, 2f);
		}
		if (this.currentMode == EditReplayMode.FullPlayback)
		{
			this.timelineY = 18;
			this.AddCenteredText("EDITREPLAY_UPLOADFULL_INPUT".T(new string[0]), this.timelineY - 2, this.standardColor, false, false, 2f);
			this.AddCenteredText("EDITREPLAY_HOLDTOEDIT_INPUT".T(new string[0]), this.timelineY + 2, this.standardColor, false, false, 2f);
			this.AddCenteredText("EDITREPLAY_PLAYBACK_INPUT".T(new string[]
			{
				readableMovementKeys
			}), this.timelineY + 3, this.standardColor, false, false, 2f);
			this.AddCenteredText("EDITREPLAY_QUIT_INPUT".T(new string[0]), SHGUI.current.resolutionY - 1, this.standardColor, false, false, 2f);
		}
		else if (this.currentMode == EditReplayMode.ClipPlayback)
		{
			this.timelineY = 18;
			this.AddCenteredText("EDITREPLAY_UPLOADCLIP_INPUT".T(new string[0]), this.timelineY - 2, this.standardColor, false, false, 2f);
			this.AddCenteredText("EDITREPLAY_DISCARDCLIP_INPUT".T(new string[0]), this.timelineY + 2, this.standardColor, false, false, 2f);
			this.AddCenteredText("EDITREPLAY_PLAYBACK_INPUT".T(new string[]
			{
				readableMovementKeys
			}), this.timelineY + 3, this.standardColor, false, false, 2f);
			this.AddCenteredText("EDITREPLAY_QUIT_INPUT".T(new string[0]), SHGUI.current.resolutionY - 1, this.specialColor, false, false, 2f);
		}
		else if (this.currentMode == EditReplayMode.Recording)
		{
			this.timelineY = 18;
			this.AddCenteredText("EDITREPLAY_RECORDING".T(new string[0]), this.timelineY - 2, this.specialColor, true, false, 2f);
			this.AddCenteredText("EDITREPLAY_RECORDING".T(new string[0]), this.timelineY + 2, this.specialColor, true, false, 2f);
		}
		else if (this.currentMode == EditReplayMode.Capturing)
		{
			this.timelineY = 20;
			// Capture and upload status goes through TextManager.DisplayStatic rather than a
			// centered view, so ClearCenteredTexts does not remove it; the teardown paths call
			// TextManager.ClearStatic.
			TextManager.DisplayStatic("EDITREPLAY_CAPTURING".T(new string[0]), true);
			this.AddCenteredText("EDITREPLAY_CANCEL_INPUT".T(new string[0]), this.timelineY + 2, this.specialColor, false, false, 2f);
		}
		else if (this.currentMode == EditReplayMode.CapturingComplete)
		{
			this.timelineY = 20;
			TextManager.DisplayStatic("CAPTURE;COMPLETE", false);
			// Starts the two-second wait that Update counts down before closing the screen.
			this.timer = 2f;
		}
		else if (this.currentMode == EditReplayMode.Uploading)
		{
			this.timelineY = 20;
			TextManager.DisplayStatic("EDITREPLAY_UPLOADING".T(new string[0]), false);
			this.AddCenteredText("EDITREPLAY_CANCEL_INPUT".T(new string[0]), this.timelineY + 2, this.specialColor, false, false, 2f);
		}
		else if (this.currentMode == EditReplayMode.UploadComplete)
		{
			this.timelineY = 20;
			TextManager.DisplayStatic("EDITREPLAY_UPLOADCOMPLETE".T(new string[0]), false);
			this.timer = 2f;
		}
		else if (this.currentMode == EditReplayMode.UploadError)
		{
			this.timelineY = 20;
			TextManager.DisplayStatic("EDITREPLAY_UPLOADERROR".T(new string[0]), false);
			this.timer = 2f;
		}
	}

	private void ShowBlinkMessage(string msg)
	{
		if (this.currentTempView != null)
		{
			this.currentTempView.Kill();
			this.currentTempView = null;
		}
		// A null message only clears; a new message sits four rows above the timeline and vanishes
		// after 2 s.
		if (msg == null)
		{
			return;
		}
		SHGUIview child = new SHGUItext(msg, SHGUI.current.resolutionX / 2 - msg.Length / 2, this.timelineY - 4, this.standardColor, false);
		SHGUIblinkview child2 = new SHGUIblinkview(0.3f);
		SHGUItempview shguitempview = new SHGUItempview(2f);
		shguitempview.AddSubView(child2);
		child2.AddSubView(child);
		this.currentTempView = shguitempview;
		this.AddSubView(shguitempview);
	}

	public override void ReactToInputKeyboard(SHGUIinput key)
	{
		if (this.playTrimmed)
		{
			return;
		}
		base.ReactToInputKeyboard(key);
		if (key == SHGUIinput.esc && !APPeditreplay.interactionBlocked)
		{
			// Escape leaves the screen: outside endless mode it starts the level animation, in
			// endless mode it shows the summary of the first EndlessControl found.
			if (!LevelSetup.IsEndless)
			{
				LevelFlowControl.Instance.StartGallaRixGallaRixAnimation();
			}
			else
			{
				UnityEngine.Object.FindObjectOfType<EndlessControl>().ShowEndlessSummary();
			}
			this.Kill();
			TextManager.ClearStatic();
		}
	}

	public override void ReactToInputMouse(int x, int y, bool clicked, SHGUIinput scroll)
	{
		base.ReactToInputMouse(x, y, clicked, scroll);
	}

	/// <summary>
	/// Clearing marking leaves didMarkSomething set, so the next Update switches to ClipPlayback
	/// and checks the 0.2 s minimum.
	/// </summary>
	public void StopMarking()
	{
		if (!this.marking)
		{
			return;
		}
		this.marking = false;
		this.playTrimmed = true;
	}

	/// <summary>
	/// The setters only assign currentMode; the next Update runs OnModeChanged, and because the
	/// capture and upload modes block interaction, the input branch does not overwrite them.
	/// </summary>
	public void TurboFresh()
	{
		this.currentMode = EditReplayMode.TurboFresh;
	}

	public void CaptureComplete()
	{
		this.currentMode = EditReplayMode.CapturingComplete;
	}

	public void UploadStarted()
	{
		this.currentMode = EditReplayMode.Uploading;
	}

	public void UploadComplete()
	{
		this.currentMode = EditReplayMode.UploadComplete;
	}

	public void UploadError()
	{
		this.currentMode = EditReplayMode.UploadError;
	}

	/// <summary>
	/// Unlike the timed completion path, this tears down at once and resets the mode to TurboFresh
	/// first.
	/// </summary>
	public void CaptureError()
	{
		this.DiscardClip();
		this.currentMode = EditReplayMode.TurboFresh;
		TextManager.ClearSubtitleSHGUIQueue();
		TextManager.ClearStatic();
		this.Kill();
		if (!LevelSetup.IsEndless)
		{
			LevelFlowControl.Instance.StartGallaRixGallaRixAnimation();
		}
		Assets.Scripts.Utilities.Replays.KillstagramController.Instance.BackToEnding();
	}
}
