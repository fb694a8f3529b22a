/*
 * Base for the scripted interstitial scenes. It builds them as a chain of phases on one animation
 * timeline: InitTimeline, or InitPyramidApproaching, must run first because the timeline field is
 * set there. The Add* helpers only append phases. Speak-lab helpers read lastSpeakLab when a phase
 * starts, whereas voices helpers capture lastVoices when they are called. Most phases end on a
 * condition reported by the view they created, or after a fixed number of seconds.
 */
using SHLibrary;
using UnityEngine;
using Utilities.CameraEffects;
using Assets.Scripts.Utilities;

public class ApproachingBase : ConsoleScriptBase {

	protected APPplayrecordedtext tease;
	protected ScriptableTunnel recordedFrames;
	protected SHGUIanimationtimeline timeline;
	protected SHGUIscrambrect scrambBackground;
	protected APPmultichat lastMultiChat;
	APPvoices lastVoices;
	protected APPspeaklab lastSpeakLab;

	/// <summary>
	/// Next list slot and scroll centre for AddChatToVoicesSimplePositioning; StartVoicesSequence
	/// resets both to 10.
	/// </summary>
	int simpleVoicesPosition = 10;
	float simpleVoicesCenter = 10;

	void Awake( )
	{
		// The camera manager may be absent; when it exists, both cameras are turned off while
		// these text scenes run.
		if (CameraManager.Instance != null) {
			CameraManager.Instance.UICamera.enabled = false;
			CameraManager.Instance.StandardCamera.enabled = false;
		}
	}

	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Shows a centred chat until it finishes or starts fading out, then adds a separate phase that
	/// waits endingDelay seconds before the next phase starts.
	/// </summary>
	public SHGUIchatpositioner AddTalkingToMachinePhase(string content, bool interactive = true, int width = 22, float endingDelay = 0.5f)
	{
		var chatPos = GetCenteredChatWindow (content, interactive, width);
		chatPos.AddSubView(new SHGUIfastforwarder().SetViewToFastForward(chatPos).SetCanvasForPopups( scrambBackground ).SetStandardSkipPopups());
		timeline.NewPhase()
			.OnStart( () => { 
				timeline.AddSubView(chatPos);
			}).OnEnd( () => {
				chatPos.Kill();
			}).EndCondition(()=>{return chatPos.chat.finished || chatPos.fadingOut;});

		timeline.NewPhase().EndAfter(endingDelay);
		return chatPos;
	}

	public void AddTalkingToMachinePhaseInstant(string content, char color, char framecolor, float delay, bool blinking = false)
	{
		SHGUIview blink;
		if (blinking) {
			blink = new SHGUIblinkview (0.2f);
		} else {
			blink = new SHGUIview ();
		}
		blink.AddSubView (new SHGUIrect (0, 0, content.Length + 3, 2, '0', ' '));
		blink.AddSubView (new SHGUIframe (0, 0, content.Length + 3, 2, framecolor));
		blink.AddSubView (new SHGUItext (content, 2, 1, color));
		blink.AddSubView (new SHGUIfastforwarder().SetViewToFastForward(blink).SetCanvasForPopups( scrambBackground ).SetStandardSkipPopups());
		// Centres a box that is content.Length + 3 cells wide: with 10 characters, x = centre - 5
		// - 3. This phase ends after delay seconds whatever the player does.
		blink.x = SHGUI.current.GetCenterX ("") - content.Length / 2 - 3;
		blink.y = SHGUI.current.GetCenterY () - 1;

		timeline.NewPhase()
			.OnStart( () => { 
				timeline.AddSubView(blink);
		}).OnEnd( () => {
				blink.Kill();
		}).EndAfter(delay);
	}

	public void StartMultiChatSequence()
	{
		timeline.NewPhase ()
			.OnStart (() => { 
			// The multichat is created only when this phase starts; AddChatToMultiChat looks it up
			// when its own phase starts, so it finds this instance.
			lastMultiChat = new APPmultichat ();
			timeline.AddSubView (lastMultiChat); 
		}).EndInstantly ();
	}

	public void AddChatToMultiChat(string chatContent, bool interactive, int listPosition = -1, int width = 22)
	{
		var chatWindow = GetChatWindow (chatContent, interactive, width);
		timeline.NewPhase ()
			.OnStart (() => { 
					GetLastMultichat().AddChatElement(chatWindow, listPosition);
			}).EndCondition(()=>{return chatWindow.finished || chatWindow.fadingOut;});
	}

	public APPmultichat GetLastMultichat()
	{
		return lastMultiChat;
	}

	public void EndMultiChatSequence()
	{
		timeline.NewPhase ()
			.OnStart (() => { 
				GetLastMultichat().Kill();
			}).EndInstantly ();
	}

	public void StartVoicesSequence()
	{
		// Unlike the multichat, the voices view is created at call time, and later helpers capture
		// it then; after a second StartVoicesSequence, newly queued phases use the new view while
		// already queued ones keep the old one.
		lastVoices = new APPvoices ();
		var voices = lastVoices;
		simpleVoicesPosition = 10;
		simpleVoicesCenter = 10f;
		timeline.NewPhase ()
			.OnStart (() => { 
				timeline.AddSubView (voices); 
			}).EndInstantly ();
	}

	public void AddScrollInstructionToVoices( float scrollPosition, bool instant = false )
	{
		var voices = lastVoices;
		timeline.NewPhase ()
			.OnStart (() => { 
			voices.ScrollToPosition (scrollPosition, instant);
		}).EndInstantly ();
	}

	public void AddChatToVoices(string chatContent, bool interactive, int position = -1, float delay = -1)
	{
		var voices = lastVoices;
		var phase = timeline.NewPhase ()
			.OnStart (() => { 
				voices.DisplayContentAtPosition (chatContent, interactive, position);
			});
		// A positive delay ends the phase on time; zero or negative waits until the voices view
		// reports it is finished.
		if (delay > 0)
			phase.EndAfter (delay);
		else
			phase.EndCondition (() => {
				return voices.IsFinished ();
			});
	}

	public void ResetVoicesSimplePositioning()
	{
		var voices = lastVoices;
		var c = simpleVoicesCenter;
		timeline.NewPhase ()
			.OnStart (() => { 
			voices.ScrollToPosition (c, true);
		});
	}

	public int AddChatToVoicesSimplePositioning(string chatContent, bool interactive, float delay = -1, int writingSpeed = -1)
	{
		var voices = lastVoices;
		var c = simpleVoicesCenter;
		// The slot and centre are taken before the counters advance. After a reset, the first call
		// uses slot 10 and centre 10, and the second uses slot 11 and centre 10.5.
		var pos = simpleVoicesPosition;
		var phase = timeline.NewPhase ()
			.OnStart (() => { 
				voices.ScrollToPosition (c, false);
				var window = voices.DisplayContentAtPosition (chatContent, interactive, pos);
				// A writingSpeed of -1 leaves the window's own speed in place.
				if( window != null && writingSpeed != -1 )
				{
					window.chat.textElement.writingSpeed = writingSpeed;
				}
			});

		simpleVoicesPosition++;
		simpleVoicesCenter += 0.5f;

		if (delay > 0)
			phase.EndAfter (delay);
		else
			phase.EndCondition (() => {
				return voices.IsFinished ();
			});

		// Returns the slot used, so a caller can pass it to WaitForVoicesPositionToEnd.
		return pos;
	}

	public void WaitForVoicesToEnd()
	{
		var voices = lastVoices;
		timeline.NewPhase ()
			.EndCondition (() => {
				return voices.IsFinished ();
			});
	}

	public void WaitForVoicesPositionToEnd(int position)
	{
		var voices = lastVoices;
		timeline.NewPhase ()
			.EndCondition (() => {
				return voices.IsPositionFinished( position );
			});
	}

	public void EndVoicesSequence()
	{
		var voices = lastVoices;
		timeline.NewPhase ()
			.OnStart (() => { 
			voices.Kill ();
		}).EndInstantly ();
	}

	/// <summary>
	/// Sets up the chat window the same way as GetChatWindow, then wraps it in a positioner placed
	/// one column left of the screen centre.
	/// </summary>
	public SHGUIchatpositioner GetCenteredChatWindow(string chatContent, bool interactive, int width = 22)
	{
		var chatWindow = new SHGUIguruchatwindow (null);
		chatWindow.SetAlign (SHAlign.Center);
		if( interactive )
			chatWindow.SetInteractive ();
		chatWindow.SetWidth (width);
		chatWindow.SetContent (chatContent);
		chatWindow.SetLabel ("");
		chatWindow.showInstructions = interactive;
		var chatPos = new SHGUIchatpositioner (SHGUIchatposition.Center);
		chatPos.x = SHGUI.current.GetCenterX ("") - 1;
		chatPos.y = SHGUI.current.GetCenterY ();
		chatPos.AddChat (chatWindow);
		return chatPos;
	}

	public SHGUIguruchatwindow GetChatWindow(string chatContent, bool interactive, int width = 22)
	{
		var chatWindow = new SHGUIguruchatwindow (null);
		chatWindow.SetAlign (SHAlign.Center);
		if( interactive )
			chatWindow.SetInteractive ();
		chatWindow.SetWidth (width);
		chatWindow.SetContent (chatContent);
		chatWindow.SetLabel ("");
		chatWindow.showInstructions = interactive;
		chatWindow.x = 0;
		chatWindow.y = 0;
		return chatWindow;

	}

	public void InitTimeline()
	{
		CameraEffectsManager.Instance["BlackMenuIn"].Play ();
		// Order matters: the timeline and the scrambled background are created here, and the other
		// helpers use both. The background is only attached when the first phase runs.
		timeline = new SHGUIanimationtimeline ();
		SHGUI.current.AddViewOnTop (timeline);
		timeline.allowQuitting = false;
		timeline.allowSkipping = false;

		scrambBackground = new SHGUIscrambrect (0, 0, SHGUI.current.resolutionX, SHGUI.current.resolutionY);

		timeline.NewPhase ().OnStart (() => {
			scrambBackground.PunchIn (1);
			timeline.AddSubViewBottom (scrambBackground);
		}).EndInstantly ();

		StandardApproachingFadeIn ();
	}

	public void AddWait(float wait)
	{
		var fastForward = new SHGUIview ();
		// The fast-forwarder is attached only while the wait is on screen; it is killed when the
		// wait phase ends.
		fastForward.AddSubView(new SHGUIfastforwarder().SetViewToFastForward(fastForward).SetCanvasForPopups( scrambBackground ).SetStandardSkipPopups());
		timeline.NewPhase()
			.OnStart( () => { 
			timeline.AddSubView(fastForward);
		}).OnEnd( () => {
			fastForward.Kill();
		}).EndAfter(wait);
	}

	public APPscrollconsole AddConsole()
	{
		var console = new APPscrollconsole ();

		const int W = 30;
		const int H = 10;

		// The box is centred on a 64 by 24 grid: X = (64 - 30) / 2 = 17 and Y = (24 - 10) / 2 = 7.
		const int X = (64 - W) / 2;
		const int Y = (24 - H) / 2;

		SHGUIview back = new SHGUIrect (X, Y, X + W, Y + H, '0', ' ');

		timeline.NewPhase ()
			.OnStart (() => { 
				console.maxlines = 10;
				console.killBelowThisY = 0;
				console.x = X;
				console.y = Y;
				console.maxlines = H;
				console.AddSubView (new SHGUIframe (-1, -1, W, H, 'z'));
				console.AddSubView (new SHGUItext ("any key to fast forward", 28, 10, 'z').GoFromRight() );
				scrambBackground.AddSubView (back);
				scrambBackground.AddSubView (console);
				console.killOnEmptyQueue = false;
				console.resetInputAxes = false;
			}).OnUpdate (() => {

				// Any non-movement skip input fast-forwards the console and sets the background's
				// move delay to -1.
				if(((SHGUIConsole.SHConsoleInput)InputSystem.SHInput.general.GetInput().skipButton & SHGUIConsole.SHConsoleInput.NonMovement) > 0 && console != null){
					console.FastForward();
					scrambBackground.moveDelay = -1;
				}
			}).OnEnd (() => {
				console.Kill ();
				if(back != null)
					back.Kill();
			}).EndCondition(()=>{return console.isEmptyAndFinished || false;});

		return console;
	}

	public void AddNextLevelPhase()
	{
		timeline.NewPhase ().OnStart (() => {
			// Starts the hotswitch scramble at once. After 0.5 s the background is restored,
			// "TerminalIn" is stored as the menu start interpolator and the next level is
			// launched; the phase itself lasts 1.5 s.
			scrambBackground.moveDelay = 16f/1000f;
			TextManager.THIS.Clear ();
			AppHotswitch hotswitch = SHGUI.current.LaunchAppByName ("AppHotswitch") as AppHotswitch;
			hotswitch.IsFilling = true;
			hotswitch.SetFillWithTransparency (false);
			hotswitch.dontDrawViewsBelow = false;
			hotswitch.PlayScrambleOutSound ();
			Assets.Scripts.Utilities.DelayedInvokeMarshal.Instance.Enqueue (() => {
				SHGUI.current.TurnBackgroundOn (true);
				TextManager.THIS.Clear ();
				SaveManager.Instance.SetValue("menuStartInterpolator", "TerminalIn");
				SHGUI.current.LaunchLevelViaApp (LevelSetup.GetNextLevelInfo ());
			}, 0.5f);
		}).EndAfter (1.5f);
	}

	public void EndApproachingConsole(APPscrollconsole console)
	{

	}

	public void InitPyramidApproaching(string phrase = "APPROACHING")
	{
		CameraEffectsManager.Instance["BlackMenuIn"].Play ();
		
		tease = new APPplayrecordedtext ("ApproachingBase.01.TUNNELSPIPIRAMIDATEASE".T());
		tease.Duration = 12;
		// The frames are recorded once from the first playback object; the phase below replaces
		// tease with a looping playback of those frames.
		recordedFrames =  tease.GetRecordedFrames ();

		timeline = new SHGUIanimationtimeline ();
		SHGUI.current.AddViewOnTop (timeline);

		// This local background shadows the field, so the field keeps whatever value it already
		// had.
		SHGUIscrambrect scrambBackground = null;

		timeline.NewPhase ().OnStart (() => {
			scrambBackground = new SHGUIscrambrect(0,0,SHGUI.current.resolutionX,SHGUI.current.resolutionY);
			scrambBackground.PunchIn (1);
			timeline.AddSubViewBottom (scrambBackground);
			tease = new APPplayrecordedtext (recordedFrames);
			tease.Duration = 10;
			tease.IgnoreWhite = true;
			tease.overrideFadeInSpeed = 0.5f;
			tease.overrideFadeOutSpeed = 0.5f;
			tease.loop = true;
			timeline.AddSubView(tease);
		}).EndAfter (1f);

		AddTextPhaseLow (4f, phrase);

		// last phase, go to next level

		timeline.NewPhase ()
			.OnStart (() => { 
				
			TextManager.THIS.Clear ();
			
			AppHotswitch hotswitch = SHGUI.current.LaunchAppByName ("AppHotswitch") as AppHotswitch;
			hotswitch.IsFilling = true;
			hotswitch.SetFillWithTransparency (false);
			hotswitch.dontDrawViewsBelow = false;
			hotswitch.PlayScrambleOutSound ();

			Assets.Scripts.Utilities.DelayedInvokeMarshal.Instance.Enqueue (() => {
				SHGUI.current.TurnBackgroundOn (true);
				TextManager.THIS.Clear ();
				SaveManager.Instance.SetValue ("menuStartInterpolator", "TerminalIn");
				SHGUI.current.LaunchLevelViaApp( LevelSetup.GetNextLevelInfo());
			}, 0.5f);
		}).EndAfter(1.5f);
			
		// The overlay is added on top immediately, not inside a phase, and IsFilling is false for
		// it, unlike in the closing phase.
		AppHotswitch hotswitchOverlay = new AppHotswitch ();
		hotswitchOverlay.IsFilling = false;
		hotswitchOverlay.SetFillWithTransparency (false);
		hotswitchOverlay.dontDrawViewsBelow = false;
		hotswitchOverlay.PlayScrambleOutSound ();
		SHGUI.current.AddViewOnTop (hotswitchOverlay);
	}

	void AddTextPhase(float time, string content, bool clickthrough = false)
	{
		var view = new SHGUIview ();
		// With a width of 64 and an 11-character text, x = 32 - 5 = 27.
		view.x = SHGUI.current.resolutionX /2 - content.Length /2;
		view.y = SHGUI.current.resolutionY /2 - 1;
		view.AddSubView (new SHGUItext(content, 0, 0, 'w'));

		timeline.NewPhase()
			.OnStart( () => { 
				timeline.AddSubView(view);
			}).OnEnd( () => {
				view.Kill();
			}).EndAfter(time);
	}

	void AddTextPhaseLow(float time, string content, bool clickthrough = false)
	{
		var view = new SHGUIview ();
		// Same horizontal centring as AddTextPhase plus one column, two rows below centre; the
		// glow text gets the phase time as its duration.
		view.x = SHGUI.current.resolutionX /2 - content.Length /2 + 1;
		view.y = SHGUI.current.GetCenterY() + 2;
		view.AddSubView (new SHGUIglowtext(content, 0, 0, 'w', time).SetDrawOnlyOnBlack(true));

		timeline.NewPhase()
			.OnStart( () => { 
			timeline.AddSubView(view);
		}).OnEnd( () => {
			view.Kill();
		}).EndAfter(time);
	}

	public void InitSpeakLab( float delay = 1)
	{
		lastSpeakLab = new APPspeaklab ();
		// The speak lab is attached right away, not in a phase; the queued phase only waits delay
		// seconds before the next step.
		timeline.AddSubView (lastSpeakLab);
		timeline.NewPhase ().EndAfter (delay);

	}

	public void AddPrompterToSpeakLab( string content )
	{
		// The prompter, chat, choice and clear helpers all finish their phase when the speak lab
		// reports its last view complete.
		timeline.NewPhase ()
					.OnStart (() => {
						lastSpeakLab.AddPrompter (content);
					}).EndCondition (() => {
						return lastSpeakLab.IsLastViewComplete ();
					});
	}
	
	public void AddChatToSpeakLab( string content, bool interactive )
	{
		timeline.NewPhase ()
					.OnStart (() => {
						lastSpeakLab.AddChat (content, interactive);
					}).EndCondition (() => {
						return lastSpeakLab.IsLastViewComplete ();
					});
	}
	
	public void AddChoiceToSpeakLab(System.Action onYes, System.Action onNo)
	{
		timeline.NewPhase ()
					.OnStart (() => {
						lastSpeakLab.AddSpoilerChoice().SetOnYes(onYes).SetOnNo(onNo);
					}).EndCondition (() => {
						return lastSpeakLab.IsLastViewComplete ();
					});
	}
	
	public void AddClearToSpeakLab( float openingSpeedAfterwards = 16 )
	{
		timeline.NewPhase ()
					.OnStart (() => {
						lastSpeakLab.ClearViews (openingSpeedAfterwards);
					}).EndCondition (() => {
						return lastSpeakLab.IsLastViewComplete ();
					});
	}
	
	public void EndSpeakLab( )
	{
		timeline.NewPhase ()
					.OnStart (() => {
						// Clears with an opening speed of 16 and always waits 1 s, whether or not
						// the clear has finished.
						lastSpeakLab.ClearViews (16);
					}).EndAfter (1);
	}

	public void StandardApproachingFadeIn()
	{
		timeline.NewPhase ().OnStart (() => {
			if( CameraManager.Instance != null )
				CameraManager.Instance.FadeIn(0);
		}).EndInstantly ();
	}
}
