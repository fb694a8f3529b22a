/*
 * Plays a scripted speak-lab scene on the shared timeline: prompter lines, a brain-scan animation,
 * a yes/no choice, then an ASCII-art console that the choice can skip, and finally the jump to the
 * next level. Start only queues phases, in order, onto the timeline created by InitTimeline, and
 * the timeline runs them later. The local skipSpoilers flag links the choice's "no" callback to
 * the end condition of the console phase. The brain-scan helper shares a countdown field across
 * its phases.
 */
using UnityEngine;
using Utilities.CameraEffects;
using Assets.Scripts.Utilities;


public class Approaching3 : ApproachingBase {

	/// <summary>
	/// Countdown in seconds until the next punch of the speak lab during the scan phases; it starts
	/// at 0, so the first update punches at once.
	/// </summary>
	float speakLabTimerDuringBrainScan = 0;

	void Start () {
		InitTimeline();
		InitSpeakLab();

		AddPrompterToSpeakLab("^H^O     ^O                                   ");
		AddPrompterToSpeakLab("^H^O     ^O^O                          ");

		AddBrainScanPhase();

		AddClearToSpeakLab(2);

		AddWait(0.75f);

		// Captured by the choice callback and by the console phase's end condition, so answering
		// "no" ends that phase early.
		bool skipSpoilers = false;

		AddPrompterToSpeakLab("Approaching3.01.OUAREOURTOOLNOWW4".T());
		AddPrompterToSpeakLab("Approaching3.02.WEWILLUSEYOUTOTAKEOVER_O".T());
		AddPrompterToSpeakLab("Approaching3.03.THEENEMYPYAIDW6".T());
		AddClearToSpeakLab(16);

		AddWait(0.5f);

		AddPrompterToSpeakLab("Approaching3.04.DOYOUNEEDMOREDETAILS".T());

		AddChoiceToSpeakLab(null, ()=>{skipSpoilers = true;});
		var container = new SHGUIrect(0, 0, SHGUI.current.resolutionX, SHGUI.current.resolutionY, '0', ' ');
		container.overrideFadeInSpeed = 0.2f;

		var console = new APPscrollconsole();
		console.DisregardParentsFadeSpeeds = true;
		console.overrideFadeInSpeed = 0.7f;
		container.AddSubView(console);

		AudioSource spoilersSound = null;
		timeline.NewPhase()
			.OnStart(()=>{
				lastSpeakLab.SoftClear();
				lastSpeakLab.Punch();
				timeline.AddSubView( container );
				console.AddWait(1);
				console.AddAction(()=>{
					spoilersSound = AudioManager.Instance.PlayClip(AudioManager.AudioClips["SpoilersStart"], null, 0.5f, AudioManager.Instance.mixerInterfaceSFX);
				});
				// Each name gets the culture code appended, so with a code such as en the entry
				// "Spoilers01" becomes "Spoilers01_en".
				var content = new string[]
				{ 
					"Spoilers01",
					"Spoilers02",
					"Spoilers07",
					"Spoilers08",
					"Spoilers09",
					"Spoilers10",
					"Spoilers11"
				};

				for (int i = 0; i < content.Length; i++) {
					content[i] = content[i] + "_" + LocalizationLanguageSelector.GetCultureCode ();
				}

				// The generator is seeded from the hash of the device identifier, so the art
				// picked depends on that hash rather than on earlier random calls.
				Random.seed = SystemInfo.deviceUniqueIdentifier.GetHashCode();
				AsciiArtLineByLine(console, content[Random.Range(0,content.Length)], 0.016f, 'z');
				console.AddAction(()=>{
					if(spoilersSound != null)
						AudioManager.Instance.FadeoutAndDestroy(spoilersSound.gameObject, 1f);
					AudioManager.Instance.PlayClip(AudioManager.AudioClips["SpoilersEnd"], null, 0.3f, AudioManager.Instance.mixerInterfaceSFX);
				});
			})
			.EndCondition(()=>{return console.isEmptyAndFinished || skipSpoilers;})
			.OnUpdate(()=>{
				lastSpeakLab.Punch(true);
				// While the console plays, the speak lab is punched every frame and padded with
				// blank prompters until it holds 32 views.
				if( lastSpeakLab.views.Count < 32 ){
					lastSpeakLab.AddPrompter("                                                                                                                                                                                                ");
				}
			})
			.OnEnd(()=>{
				container.Kill();
				lastSpeakLab.ClearViews(6);
			});

		AddWait(0.5f);
		AddPrompterToSpeakLab("Approaching3.05.GETTOWORKW6".T());

		EndSpeakLab();

		AddNextLevelPhase();
	}

	/// <summary>
	/// Queues three phases: 3 s uncovering the brain art, 2 s holding it fully shown, then 1.5 s
	/// before brain and background are killed.
	/// </summary>
	void AddBrainScanPhase()
	{
		var speakLab = lastSpeakLab;
		var brain = SHGUI.current.GetASCIIartByName("BrainFilled");
		var brainView = SHGUI.current.GetCenteredAsciiArt("BrainFilled", 32, 12);
		// Views below the timeline are still drawn, so the speak lab stays visible behind the
		// brain art.
		timeline.dontDrawViewsBelow = false;
		var brainCover = PrepareCoverStringForASCIIArt( brain );
		var frameView = new SHGUIview();
		var frame = new SHGUIframe(-1, -1, 25, 10, 'z');
		var bg = new SHGUIrect(0, 0, 25, 10, '0', SHGUI.NonBreakingSpace);
		bg.AddSubView(frame);

		frameView.AddSubView(bg);

		timeline.NewPhase().OnStart(()=>{
			brainView.PunchIn(-1);
			bg.PunchIn(0.7f);
			timeline.AddSubView(brainView);
			timeline.AddSubViewBottom( frameView );

			frameView.x = brainView.x;
			frameView.y = brainView.y;

		}).OnRedraw(()=>{
				// The cover is redrawn with an amount of 1 minus the timeline's progress, so the
				// art is uncovered as progress rises from 0 to 1.
				SHGUI.current.DrawTextProgress( brainCover, brainView.x, brainView.y, '0', 1f - timeline.GetProgress(), 12);
		}).OnUpdate(()=>{
			// The interval after each punch is 0.2 to 0.7 s here, and 0.1 to 0.15 s in the
			// following phase.
			speakLabTimerDuringBrainScan -= Time.unscaledDeltaTime;
			if(speakLabTimerDuringBrainScan < 0){
				speakLab.Punch(false, true);
				speakLabTimerDuringBrainScan = 0.2f + Random.Range(0f, 0.5f);
			}
		}).OnEnd(()=>{

		}).EndAfter(3);

		timeline.NewPhase().OnStart(()=>{
			brainView.PunchIn(0);
		}).OnRedraw(()=>{
			SHGUI.current.DrawTextProgress( brainCover, brainView.x, brainView.y, '0', 0f, 12);
		}).OnUpdate(()=>{
			speakLabTimerDuringBrainScan -= Time.unscaledDeltaTime;
			if(speakLabTimerDuringBrainScan < 0){
				speakLab.Punch(false, false);
				speakLabTimerDuringBrainScan = 0.1f + Random.Range(0f, 0.05f);
			}
		}).OnEnd(()=>{

		}).EndAfter(2);

		timeline.NewPhase().OnEnd(()=>{
			brainView.Kill();
			bg.Kill();
		}).EndAfter(1.5f);
	}

	/// <summary>
	/// Builds a mask with the same shape as the art: line breaks and spaces are kept, and every
	/// other character becomes a non-breaking space, so "a b\ncd" becomes NBSP, space, NBSP,
	/// newline, NBSP, NBSP.
	/// </summary>
	string PrepareCoverStringForASCIIArt(string asciiArt)
	{
		var builder = new System.Text.StringBuilder ();
		for(int i = 0; i < asciiArt.Length; i++){
			if ( asciiArt [i] == '\n') {
				builder.Append ('\n');
			} else if (asciiArt [i] == ' ') {
				builder.Append (' ');
			} else {
				builder.Append (SHGUI.NonBreakingSpace);
			}
		}

		return builder.ToString ();
	}

}
