/*
 * Builds a terminal cutscene as a chain of SHGUIanimationtimeline phases and hands it to SHGUI.
 * Start plays the BlackMenuIn camera effect and calls CreateTimeline, which records a looping
 * tease animation, shows timed centred text, asks a yes/no question, prints an ascii spoilers
 * banner and a dismissive line, and ends by launching the next level. Phases are appended in order
 * with NewPhase, and the helpers append to the shared timeline field, so it must be assigned
 * before they run. Named phases let the choice callbacks shorten later phases while the timeline
 * plays.
 */
using SHLibrary;
using Assets.Scripts.Utilities;
using System;
using Utilities.CameraEffects;

public class Spoilers : ConsoleScriptBase
{
	private void Start()
	{
		CameraEffectsManager.Instance["BlackMenuIn"].Play();
		this.CreateTimeline();
	}

	/// <summary>
	/// Builds the whole phase list at once; the phase callbacks run later, while the timeline
	/// plays, which is why they can look up phases named further down.
	/// </summary>
	private void CreateTimeline()
	{
		this.timeline = new SHGUIanimationtimeline();
		// The first tease instance only turns the localized text into recorded frames; the next
		// phase wraps those frames in a fresh instance with its own timing.
		this.tease = new APPplayrecordedtext(LocalizationAccessHelperExtensions.T("Spoilers.01.TUNNELSPIPIRAMIDATEASE"));
		this.recordedFrames = this.tease.GetRecordedFrames();
		this.AddTextPhase(3f, LocalizationAccessHelperExtensions.T("Spoilers.02.YOU_ARE_READY_TO_PERFORM_A_REAL"), false, "", true);
		// Starts the 12-second looping tease with a slow fade-in and moves on after 3 seconds,
		// leaving it running under the following text phases until a later phase kills it.
		this.timeline.NewPhase().OnStart(delegate ()
		{
			this.tease = new APPplayrecordedtext(this.recordedFrames);
			this.tease.Duration = 12f;
			this.tease.overrideFadeInSpeed = 0.1f;
			this.tease.overrideFadeOutSpeed = 0.5f;
			this.tease.loop = true;
			this.timeline.AddSubView(this.tease);
		}).EndAfter(3f);
		// One local shared by the next three phases: each OnStart assigns a new view and its OnEnd
		// kills that same view, so these phases rely on running one after another.
		SHGUIview view = null;
		this.timeline.NewPhase().OnStart(delegate ()
		{
			view = new SHGUIview();
			string @string = LocalizationAccessHelperExtensions.T("Spoilers.03.THIS_IS_YOUR_GOAL");
			// Centres with integer division plus one column: for a resolutionX of 64 and a
			// 21-character string, 32 - 10 + 1 = 23. The view sits one row below the vertical
			// middle.
			view.x = SHGUI.current.resolutionX / 2 - @string.Length / 2 + 1;
			view.y = SHGUI.current.resolutionY / 2 + 1;
			view.AddSubView(new SHGUIglowtext(@string, 0, 0, 'w', 3f, 0f).SetEffectSizeUp(16).SetDrawOnlyOnBlack(true).SetHighIntensity());
			this.timeline.AddSubView(view);
		}).OnEnd(delegate ()
		{
			view.Kill();
		}).EndAfter(3f);
		this.timeline.NewPhase().OnStart(delegate ()
		{
			view = new SHGUIview();
			string @string = LocalizationAccessHelperExtensions.T("Spoilers.04.WE_NEED_TO_REACH");
			string string2 = LocalizationAccessHelperExtensions.T("Spoilers.05.THE_PYRAMID_CORE");
			view.x = SHGUI.current.resolutionX / 2 - @string.Length / 2 + 1;
			view.y = SHGUI.current.resolutionY / 2 + 1;
			// The glowing first line and the plain second line share the view, at rows 0 and 1.
			view.AddSubView(new SHGUIglowtext(@string, 0, 0, 'w', 3f, 0f).SetEffectSizeUp(16).SetEffectStartDown(2).SetDrawOnlyOnBlack(true).SetHighIntensity());
			view.AddSubView(new SHGUItext(string2, 0, 1, 'w', false));
			this.timeline.AddSubView(view);
		}).OnEnd(delegate ()
		{
			view.Kill();
		}).EndAfter(3f);
		this.timeline.NewPhase().OnStart(delegate ()
		{
			view = new SHGUIview();
			string @string = LocalizationAccessHelperExtensions.T("Spoilers.06.YOU_NEED_TO_GET_INTO");
			string string2 = LocalizationAccessHelperExtensions.T("Spoilers.07.THE_PYRAMID_CORE");
			view.x = SHGUI.current.resolutionX / 2 - @string.Length / 2 + 1;
			view.y = SHGUI.current.resolutionY / 2 + 1;
			view.AddSubView(new SHGUItext(@string, 0, 0, 'w', false));
			// Same layout with the glow moved to the second line.
			view.AddSubView(new SHGUIglowtext(string2, 0, 1, 'w', 3f, 0f).SetEffectSizeUp(16).SetEffectStartUp(2).SetDrawOnlyOnBlack(true).SetHighIntensity());
			this.timeline.AddSubView(view);
		}).OnEnd(delegate ()
		{
			view.Kill();
		}).EndAfter(3f);
		this.timeline.NewPhase().OnStart(delegate ()
		{
			// Stops the looping tease, then gives half a second before the question.
			this.tease.Kill();
		}).EndAfter(0.5f);
		// choice is captured by the callbacks; the phase ends once choice.remove is true, and both
		// answers call choice.Kill.
		SHGUIchoice choice = null;
		this.timeline.NewPhase().OnStart(delegate ()
		{
			choice = new SHGUIchoice(LocalizationAccessHelperExtensions.T("Spoilers.08.DO_YOU_WANT_MORE_MOTIVATION"), 32, 10);
			choice.SetOnYes(delegate ()
			{
				choice.Kill();
			});
			choice.SetOnNo(delegate ()
			{
				// Runs at play time, after CreateTimeline has appended the named phases, so both
				// lookups find them. It makes spoilersPhase end at once with an empty start action
				// and sets dontWantPhase to zero duration; a Yes answer leaves both as built.
				this.timeline.GetPhaseByName("spoilersPhase").OnStart(delegate ()
				{
				}).EndCondition(() => { return true; });
				this.timeline.GetPhaseByName("dontWantPhase").SetDuration(0f);
				choice.Kill();
			});
			this.timeline.AddSubView(choice);
		}).EndCondition(() => choice.@remove).OnEnd(delegate
		{
			// Detaches the answered choice from the timeline before the next phase starts.
			this.timeline.RemoveView(choice);
		});
		this.timeline.NewPhase().OnStart(delegate ()
		{
			// The console is created when the phase starts, and the phase lasts until it reports
			// isEmptyAndFinished after the half-second wait and the banner.
			this.console = new APPscrollconsole();
			this.console.AddWait(0.5f);
			AsciiArtLineByLine(this.console, LocalizationAccessHelperExtensions.T("Spoilers.09.SPOILERS"), 1E-05f, 'z', false);
			this.timeline.AddSubView(this.console);
		}).EndCondition(() => this.console.isEmptyAndFinished).SetName("spoilersPhase");
		// Appended right after spoilersPhase, so without a No answer the banner is followed by
		// this 5-second line.
		this.AddYouDontCarePhase();
		// One-second blank pause before the final-test line.
		this.timeline.NewPhase().EndAfter(1f);
		this.AddTextPhase(3f, LocalizationAccessHelperExtensions.T("Spoilers.10.YOUR_FINAL_TEST_BEGINS_NOW"), false, "finalTest");
		this.NextLevelPhase();
		// The timeline goes on top first and the non-interactable, non-filling hotswitch after it,
		// with its scramble sound started as it is set up.
		SHGUI.current.AddViewOnTop(this.timeline);
		AppHotswitch appHotswitch = new AppHotswitch();
		appHotswitch.IsFilling = false;
		appHotswitch.SetFillWithTransparency(false);
		appHotswitch.dontDrawViewsBelow = false;
		appHotswitch.PlayScrambleOutSound();
		appHotswitch.interactable = false;
		SHGUI.current.AddViewOnTop(appHotswitch);
	}

	/// <summary>
	/// Shorter variant: the timeline is queued with AddViewToQueue before any phase is appended. It
	/// runs a 10-second looping tease, a 4-second goal line, a 1.5-second phase that kills the
	/// tease, the final-test line and the next-level phase.
	/// </summary>
	private void GoalTimeline()
	{
		this.tease = new APPplayrecordedtext(LocalizationAccessHelperExtensions.T("Spoilers.01.TUNNELSPIPIRAMIDATEASE"));
		this.recordedFrames = this.tease.GetRecordedFrames();
		this.timeline = new SHGUIanimationtimeline();
		SHGUI.current.AddViewToQueue(this.timeline);
		this.timeline.NewPhase().OnStart(delegate ()
		{
			this.tease = new APPplayrecordedtext(this.recordedFrames);
			this.tease.Duration = 10f;
			this.tease.overrideFadeInSpeed = 0.5f;
			this.tease.overrideFadeOutSpeed = 0.5f;
			this.tease.loop = true;
			this.timeline.AddSubView(this.tease);
		}).EndAfter(3f);
		this.AddTextPhase(4f, LocalizationAccessHelperExtensions.T("Spoilers.12.THIS_IS_YOUR_GOAL"), false, "", true);
		this.timeline.NewPhase().OnStart(delegate ()
		{
			this.tease.Kill();
		}).EndAfter(1.5f);
		this.AddTextPhase(3f, LocalizationAccessHelperExtensions.T("Spoilers.14.YOUR_FINAL_TEST_BEGINS_NOW"), false, "", true);
		this.NextLevelPhase();
	}

	/// <summary>
	/// Queue-based flow instead of a timeline: an overlaid hotswitch killed after one second, then
	/// the choice view, the spoilers console and a 3-second temporary view with a centred line,
	/// queued in that order. console and doYouReally are assigned first because AddScrambleConsole
	/// fills console directly and the No answer kills both.
	/// </summary>
	private void SpoilersTimeline()
    {
		AppHotswitch scrambleViewIn = new AppHotswitch();
		scrambleViewIn.IsFilling = false;
		scrambleViewIn.SetFillWithTransparency(false);
		scrambleViewIn.dontDrawViewsBelow = false;
		scrambleViewIn.PlayScrambleOutSound();
		SHGUI.current.AddViewOnTop(scrambleViewIn);
		DelayedInvokeMarshal.Instance.Enqueue(new Action(() =>
		{
			scrambleViewIn.KillInstant();
		}), 1f, true);
		this.console = new APPscrollconsole();
		this.doYouReally = new SHGUItempview(3f);
		this.AddChoice();
		this.AddScrambleConsole();
		string @string = LocalizationAccessHelperExtensions.T("Spoilers.15.IF_YOU_REALLY_WANT_TO_KNOW_YOU");
		// Centres around column 32 on row 11; a 30-character line starts at column 17.
		this.doYouReally.AddSubView(new SHGUItext(@string, 32 - @string.Length / 2, 11, 'w', false));
		SHGUI.current.AddViewToQueue(this.doYouReally);
	}

	/// <summary>
	/// Yes kills only the wrapper view so the queue moves on to the console; No also kills the
	/// console and the temporary view, so neither is shown.
	/// </summary>
	private void AddChoice()
	{
		SHGUIview view = new SHGUIview();
		SHGUIchoice choice = new SHGUIchoice(LocalizationAccessHelperExtensions.T("Spoilers.16.DO_YOU_WANT_TO_KNOW_WHAT_YOU_ARE"), 32, 10);
		choice.SetOnYes(delegate ()
		{
			view.Kill();
		});
		choice.SetOnNo(delegate ()
		{
			view.Kill();
			this.console.Kill();
			this.doYouReally.Kill();
		});
		view.AddSubView(choice);
		SHGUI.current.AddViewToQueue(view);
	}

	/// <summary>
	/// Needs console created beforehand; adds a half-second wait and the ascii banner, then queues
	/// it.
	/// </summary>
	private void AddScrambleConsole()
	{
		this.console.AddWait(0.5f);
		AsciiArtLineByLine(console, LocalizationAccessHelperExtensions.T("Spoilers.09.SPOILERS"), 1E-05f, 'z', false);
		SHGUI.current.AddViewToQueue(this.console);
	}

	/// <summary>
	/// The view is built and positioned when the method is called, one row above the middle; the
	/// phase shows it for 5 seconds under the name dontWantPhase, which the No callback looks up.
	/// </summary>
	private void AddYouDontCarePhase()
    {
		float duration = 5f;
		string @string = LocalizationAccessHelperExtensions.T("Spoilers.18.I_DON_T_THINK_YOU_CARE_TO_KNOW");
		SHGUIview view = new SHGUIview();
		view.x = SHGUI.current.resolutionX / 2 - @string.Length / 2;
		view.y = SHGUI.current.resolutionY / 2 - 1;
		view.AddSubView(new SHGUItext(@string, 0, 0, 'w', false));
		timeline.NewPhase().OnStart(() =>
		{
			timeline.AddSubView(view);
		}).OnEnd(() =>
		{
			view.Kill();
		}).EndAfter(duration).SetName("dontWantPhase");
	}

	/// <summary>
	/// Builds the view at call time, centred as resolutionX/2 - length/2 with no extra column and
	/// one row above the middle. With specialFX the text glows for the phase's time, otherwise it
	/// is plain; the phase adds the view on start, kills it on end, lasts time seconds and takes
	/// phaseName.
	/// </summary>
	private void AddTextPhase(float time, string content, bool clickthrough = false, string phaseName = "", bool specialFX = true)
	{
		SHGUIview view = new SHGUIview();
		view.x = SHGUI.current.resolutionX / 2 - content.Length / 2;
		view.y = SHGUI.current.resolutionY / 2 - 1;
		if (specialFX)
        {
			view.AddSubView(new SHGUIglowtext(content, 0, 0, 'w', time, 0f));
		}
		else
        {
			view.AddSubView(new SHGUItext(content, 0, 0, 'w', false));
		}

		this.timeline.NewPhase().OnStart(delegate ()
		{
			this.timeline.AddSubView(view);
		}).OnEnd(delegate ()
		{
			view.Kill();
		}).EndAfter(time).SetName(phaseName);
	}

	/// <summary>
	/// Like AddTextPhase but with plain text fixed on row 17 and no phase name.
	/// </summary>
	private void AddTextPhaseLow(float time, string content, bool clickthrough = false)
	{
		SHGUIview view = new SHGUIview();
		view.x = SHGUI.current.resolutionX / 2 - content.Length / 2;
		view.y = 17;
		view.AddSubView(new SHGUItext(content, 0, 0, 'w', false));
		this.timeline.NewPhase().OnStart(delegate ()
		{
			this.timeline.AddSubView(view);
		}).OnEnd(delegate ()
		{
			view.Kill();
		}).EndAfter(time);
	}

	private void Update()
	{
	}

	/// <summary>
	/// Final 1.5-second phase: it clears TextManager and launches the hotswitch with transparent
	/// fill and its sound. Half a second later it turns the background on, clears text again,
	/// stores TerminalIn under menuStartInterpolator and launches the next level with
	/// float.MaxValue as the second argument.
	/// </summary>
	private void NextLevelPhase()
	{
		this.timeline.NewPhase().OnStart(delegate ()
		{
			TextManager.THIS.Clear();
			AppHotswitch appHotswitch = SHGUI.current.LaunchAppByName("AppHotswitch") as AppHotswitch;
			appHotswitch.IsFilling = true;
			appHotswitch.SetFillWithTransparency(true);
			appHotswitch.dontDrawViewsBelow = false;
			appHotswitch.PlayScrambleOutSound();
			DelayedInvokeMarshal.Instance.Enqueue(new Action(() =>
			{
				SHGUI.current.TurnBackgroundOn(true);
				TextManager.THIS.Clear();
				SaveManager.Instance.SetValue("menuStartInterpolator", "TerminalIn");
				SHGUI.current.LaunchLevelViaApp(LevelSetup.GetNextLevelInfo(), float.MaxValue);
			}), 0.5f, true);
		}).EndAfter(1.5f);
	}

	private APPscrollconsole console;
	private SHGUIview doYouReally;
	private SHGUIview piPyraView;
	/// <summary>
	/// Reassigned during setup: first the source instance that yields recordedFrames, then the
	/// looping player that a later phase kills.
	/// </summary>
	private APPplayrecordedtext tease;
	private ScriptableTunnel recordedFrames;
	/// <summary>
	/// Shared by every phase helper; it must be assigned before any of them is called.
	/// </summary>
	private SHGUIanimationtimeline timeline;
}
