/// <summary>
/// Builds an end-of-run summary for the endless modes: callers set the public result fields, then
/// call Show, which stacks localized lines and large figlet text downward from the top of the
/// screen and instruction lines upward from the bottom. Each added element is wrapped in a delayed
/// fader whose delay grows by half a second per element in its column, so the summary appears line
/// by line. Standard and timed modes judge a new best by score, the race mode by time, and a failed
/// race shows a failure banner instead of a time.
/// </summary>
public class APPendlesssummary : SHGUIview
{
	/// <summary>
	/// Next free row and reveal step for the top column; bottomLine counts rows up from the
	/// screen's last row, with bottomDelay as its own step counter.
	/// </summary>
	private int topLine;

	private int topDelay;

	private int bottomLine;

	private int bottomDelay;

	public EndlessControl.EndlessMode mode;

	public float time;

	public int score;

	/// <summary>
	/// Left at float.MaxValue when there is no previous best time; Show compares against that same
	/// value to decide whether to print one.
	/// </summary>
	public float oldPersonalBestTime = float.MaxValue;

	/// <summary>
	/// Zero is treated as no previous best, so no personal-best line is printed.
	/// </summary>
	public int oldPersonalBestScore;

	public bool failed;

	public bool isTimedRealTime;

	public bool showReplayEditInfo;

	public bool showNewModeUnlocked;

	public bool showNewArenaUnlocked;

	public APPendlesssummary()
	{
		this.allowCursorDraw = false;
		this.Init();
	}

	public void Show()
	{
		if (this.mode == EndlessControl.EndlessMode.Standard)
		{
			this.AddTopLine("APPendlesssummary.01.ENDLESS".T(new string[0]));
			this.AddTopLine(string.Empty);
			this.AddTopLine("APPendlesssummary.02.YOU_SCORED".T(new string[0]));
			this.AddTopLine(string.Empty);
			this.AddFigletTextTop(this.score.ToString(), false);
			// The comparison is inclusive, so a score of 0 against an old best of 0 still shows
			// the new-best line.
			if (this.score >= this.oldPersonalBestScore)
			{
				this.AddTopLine("APPendlesssummary.04.NEW_PERSONAL_BEST".T(new string[0]));
			}
			else if (this.oldPersonalBestScore != 0)
			{
				this.AddTopLine("APPendlesssummary.03.PERSONAL_BEST".T(new string[0]) + " " + this.oldPersonalBestScore);
			}
		}
		else if (this.mode == EndlessControl.EndlessMode.RaceToKillCount)
		{
			this.AddTopLine("APPendlesssummary.05.RACE_TO_20_KILLS".T(new string[0]));
			this.AddTopLine(string.Empty);
			if (!this.failed)
			{
				this.AddTopLine("APPendlesssummary.06.IT_TOOK_YOU".T(new string[0]));
				this.AddTopLine(string.Empty);
				// The ".00" format prints two decimals with no leading zero below one: 7.5 gives
				// "7.50s" and 0.5 gives ".50s".
				this.AddFigletTextTop(this.time.ToString(".00") + "s", false);
			}
			else
			{
				this.AddTopLine("APPendlesssummary.07.YOU_DIDN_T_MAKE_IT".T(new string[0]));
				this.AddTopLine(string.Empty);
				this.AddFigletTextTop("APPendlesssummary.08.FAILED".T(new string[0]), Settings.Instance.CurrentLanguage == LocalizationLanguageSelector.AvailableLanguage.DEU);
			}
			this.AddTopLine(string.Empty);
			// A new best arrives as its own time (oldPersonalBestTime == time), so a tie counts as
			// new, as with the score; a failed run never sets a best.
			if (this.time <= this.oldPersonalBestTime && !this.failed)
			{
				this.AddTopLine("APPendlesssummary.04.NEW_PERSONAL_BEST".T(new string[0]));
			}
			else if (this.oldPersonalBestTime != 3.40282347E+38f)
			{
				this.AddTopLine("APPendlesssummary.03.PERSONAL_BEST".T(new string[0]) + " " + this.oldPersonalBestTime.ToString(".00") + "s");
			}
		}
		else if (this.mode == EndlessControl.EndlessMode.TimedLimited)
		{
			if (!this.isTimedRealTime)
			{
				this.AddTopLine("APPendlesssummary.11.TIME_LIMIT_20_SECONDS".T(new string[0]));
			}
			else
			{
				this.AddTopLine("APPendlesssummary.12.REAL_TIME_LIMIT_60_SECONDS".T(new string[0]));
			}
			this.AddTopLine(string.Empty);
			this.AddTopLine("APPendlesssummary.02.YOU_SCORED".T(new string[0]));
			this.AddTopLine(string.Empty);
			this.AddFigletTextTop(this.score.ToString(), false);
			this.AddTopLine(string.Empty);
			if (this.score >= this.oldPersonalBestScore)
			{
				this.AddTopLine("APPendlesssummary.04.NEW_PERSONAL_BEST".T(new string[0]));
			}
			else if (this.oldPersonalBestScore != 0)
			{
				this.AddTopLine("APPendlesssummary.03.PERSONAL_BEST".T(new string[0]) + " " + this.oldPersonalBestScore);
			}
		}
		this.AddBottomLine("ENDLESS_RESTART_INPUT".T(new string[]
		{
			Assets.Scripts.SHGame.Instance.ControlsSettings.GetReadableKeyName("Restart")
		}), false);
		this.AddBottomLine("ENDLESS_MENU_INPUT".T(new string[0]), false);
		if (this.showReplayEditInfo)
		{
			this.AddBottomLine("KILLSTAGRAM_SHARE_INPUT".T(new string[0]), false);
		}
		if (this.showNewArenaUnlocked)
		{
			// The blank spacer before the unlock notices is added once, even when both notices
			// show.
			this.AddBottomLine(string.Empty, false);
			this.AddBottomLine("APPendlesssummary.16.NEW_ENDLESS_ARENA_UNLOCKED".T(new string[0]), true);
		}
		if (this.showNewModeUnlocked)
		{
			if (!this.showNewArenaUnlocked)
			{
				this.AddBottomLine(string.Empty, false);
			}
			this.AddBottomLine("APPendlesssummary.17.NEW_ENDLESS_MODE_UNLOCKED".T(new string[0]), true);
		}
	}

	private SHGUIview AddSubViewViaDelayedFader(SHGUIview view, float delay = 0f)
	{
		SHGUIdelayedfader shguidelayedfader = new SHGUIdelayedfader(delay);
		shguidelayedfader.AddSubView(view);
		this.AddSubView(shguidelayedfader);
		return shguidelayedfader;
	}

	public void AddFigletTextTop(string content, bool small = false)
	{
		if (content == null)
		{
			return;
		}
		FigletFontType font = FigletFontType.Banner3;
		if (small)
		{
			font = FigletFontType.Alphabet;
		}
		SHGUItext shguitext = new SHGUItext(SHGUI.current.GetASCIIartFromFont(content, font), 0, this.topLine, 'w', false);
		shguitext.y = this.topLine;
		// Example: as the fifth top element, topDelay is 4, so it fades in after 2 s.
		this.AddSubViewViaDelayedFader(shguitext, (float)this.topDelay * 0.5f);
		// Advances by the rendered art's height so the next top line starts below it.
		this.topLine += shguitext.CountLines();
		this.topDelay++;
	}

	public void AddTopLine(string content)
	{
		if (content == null)
		{
			return;
		}
		SHGUIprompter shguiprompter = new SHGUIprompter(0, this.topLine, 'w');
		shguiprompter.SetInput(content, true);
		this.AddSubViewViaDelayedFader(shguiprompter, (float)this.topDelay * 0.5f);
		this.topLine++;
		this.topDelay++;
	}

	public void AddBottomLine(string content, bool blinking = false)
	{
		if (content == null)
		{
			return;
		}
		// Rows grow upward in call order: the first bottom line lands on resolutionY - 1, the
		// second one row above it.
		SHGUIprompter shguiprompter = new SHGUIprompter(0, SHGUI.current.resolutionY - 1 - this.bottomLine, 'w');
		shguiprompter.SetInput(content, true);
		if (blinking)
		{
			SHGUIblinkview child = new SHGUIblinkview(0.6f);
			child.AddSubView(shguiprompter);
			this.AddSubViewViaDelayedFader(child, (float)this.bottomDelay * 0.5f);
		}
		else
		{
			this.AddSubViewViaDelayedFader(shguiprompter, (float)this.bottomDelay * 0.5f);
		}
		this.bottomLine++;
		this.bottomDelay++;
	}

	public override void Update()
	{
		base.Update();
	}

	public override void Redraw(int offx, int offy)
	{
		base.Redraw(offx, offy);
	}
}
