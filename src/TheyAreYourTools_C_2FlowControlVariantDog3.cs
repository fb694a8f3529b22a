/*
 * Runs a scene with the pause menu locked. It teleports the player, plays a custom chat intro and
 * shows the dog's lines. It then swaps the game view for a run of captioned screenshots from
 * Textures/HackerScreenshots and returns to the game camera. Two try-to-disconnect rounds follow,
 * each waiting for the leave-to-menu input before a reply, and a final escape wait leads into the
 * tunnel level load. AddWaitForEscapePhase keeps its prompt state in two fields that are reset
 * when each such phase starts, so each wait gets its own 2-second delay.
 */
using UnityEngine;
using Bitmask = System.UInt32;
using Utilities.CameraEffects;
using Utilities;
using Assets.Scripts.Utilities;
using System;

public class TheyAreYourTools_C_2FlowControlVariantDog3 : LevelTimeline {
    public GameObject DogLookAt;
    public Transform DogLookAtEnemies;
    public GameObject TeleportToDog;
    public GameObject DogEnemies;
    public GameObject RestartBlocker, TeleportPower;
    public Material Concrete;

    /// <summary>
    /// Shared by every escape-wait phase. The flag stops the prompt being set again on each frame,
    /// and the delay counts down unscaled seconds until the prompt appears.
    /// </summary>
    bool subtitleShownForCurrentRequest;
    float subtitleShownDelay;
    void Start()
    {
        ExecuteFunction(()=>flow.AudioFadeOutSubmasterChannel(0.5f));
        Init();
        WaitForLevelLoad();
        Deactivate(TeleportPower);

        TeleportPlayer(TeleportToDog);
        MakePlayerLookAt(DogLookAt);

        // Locks the pause menu at this point in the sequence and ends at once, so it adds no wait.
        NewPhase()
            .OnStart(()=>{ Pause.Instance.MenuAllowed = false; })
            .EndInstantly();

        AddCustomChatIntro("TheyAreYourTools_C_2FlowControlVariantDog3.01.YOU_MUST_BE_THINKING".T(),"TheyAreYourTools_C_2FlowControlVariantDog3.01.NO_PLOT_NO_NOTHING_JUST_KILLING".T());

        ExecuteFunction(() => { flow.AudioFadeInSubmasterChannel(0.5f); });

        // Dog speak
        DisplayText("TheyAreYourTools_C_2FlowControlVariantDog3.02.YOU_DON_T_UNDERSTAND_WHAT_YOU".T(), 0.5f); WaitRealtime(7f);
        DisplayText("TheyAreYourTools_C_2FlowControlVariantDog3.03.WE_WILL_FEED_YOU_IMAGES".T(), 2000);
        Interpolator("StaticPunch");
        //Allow us to show images

        PrepareScreenshots("Textures/HackerScreenshots");
        // Read once when Start runs and captured by the queued subtitle action below.
        var actionKey = Assets.Scripts.SHGame.Instance.ControlsSettings.GetReadableKeyName("Action");
        ExecuteFunction(()=>
        {
            // Queued through the marshal with a delay of 1 rather than set directly, so the
            // subtitle appears after this step has already moved on.
            DelayedInvokeMarshal.Instance.Enqueue(()=>
                {
                    TextManager.SetSubtitle(LocalizationManager.Instance.GetLocalized("TUTORIAL_RECIEVE_INPUT",actionKey),true,true);
                },1f, true);
        });

        ShowGameView("", false);
        // Start the images

        ShowCurrentScreenshot("", true, -1f);
        ShowNextScreenshot("", false, 0.1f, -1f);
        ShowNextScreenshot("", false, 0.1f, -1f);
        ShowNextScreenshot("", false, 0.1f, -1f);
        ShowNextScreenshot("", false, 0.1f, -1f);
        ShowNextScreenshot("TheyAreYourTools_C_2FlowControlVariantDog3.04.WE_ARE_WATCHING".T(), false, 0.1f, -1f);

        ShowCurrentScreenshot("TheyAreYourTools_C_2FlowControlVariantDog3.05.V_YOUR_HOME".T(), false, 0.3f);
        ShowCurrentScreenshot("", true, 0.3f);

        ShowNextScreenshot("", false, 0.1f, -1f);
        ShowNextScreenshot("", false, 0.1f, -1f);
        ShowNextScreenshot("", false, 0.1f, -1f);
        ShowNextScreenshot("", false, 0.1f, -1f);
        ShowNextScreenshot("", false, 0.1f, -1f);
        ShowNextScreenshot("", false, 0.1f, -1f);
        ShowNextScreenshot("", false, 0.1f, -1f);
        ShowNextScreenshot("", false, 0.1f, -1f);
        ShowNextScreenshot("", false, 0.1f, -1f);
        ShowNextScreenshot("", false, 0.1f, -1f);
        ShowNextScreenshot("", false, 0.1f, -1f);
        ShowNextScreenshot("", false, 0.1f, -1f);
        ShowNextScreenshot("", false, 0.1f, -1f);
        ShowNextScreenshot("", false, 0.1f, -1f);
        ShowNextScreenshot("", false, 0.1f, -1f);
        ShowNextScreenshot("", false, 0.1f, -1f);
        ShowNextScreenshot("", false, 0.1f, -1f);
        ShowNextScreenshot("", false, 0.1f, -1f);
        ShowNextScreenshot("", false, 0.1f, -1f);
        ShowNextScreenshot("", false, 0.1f, -1f);
        ShowNextScreenshot("", false, 0.1f, -1f);
        ShowNextScreenshot("", false, 0.1f, -1f);
        ShowNextScreenshot("", false, 0.1f, -1f);
        ShowNextScreenshot("", false, 0.1f, -1f);
        ShowNextScreenshot("", false, 0.1f, -1f);
        ShowNextScreenshot("", false, 0.1f, -1f);
        ShowNextScreenshot("TheyAreYourTools_C_2FlowControlVariantDog3.04.WE_ARE_WATCHING".T(), false, 0.1f, -1f);

        ShowCurrentScreenshot("TheyAreYourTools_C_2FlowControlVariantDog3.07.YOU".T(), false, 0.3f);
        ShowCurrentScreenshot("", true, 0.3f);

        ShowCurrentScreenshot("TheyAreYourTools_C_2FlowControlVariantDog3.09.IT_S_JUST_YOUR_BODY".T(), false, -1f);
        ShowCurrentScreenshot("", true, 0.3f);

        // The player is placed and turned again before the game view returns, so the scene resumes
        // from the dog viewpoint.
        TeleportPlayer(TeleportToDog);
        MakePlayerLookAt(DogLookAt);

        ShowGameView("", true);

        ExecuteFunction(()=>{
            AudioManager.Instance.PlayClip(AudioManager.AudioClips["ShowHackerScreenshotsEnd"], null, 1f, AudioManager.Instance.mixerInterfaceSFX, 128, true, false);
        });

        ExecuteFunction(()=>{
            TextManager.THIS.Clear();
        });
        BlockPlayerActions(false);
        Interpolator("StaticPunch");
        ExecuteFunction(()=>{
            flow.ReturnToStandardCamera();
        });

        NewPhase()
            .OnStart(()=>{ Pause.Instance.MenuAllowed = false; })
            .EndInstantly();

        WaitRealtime(1);  DisplayText("TheyAreYourTools_C_2FlowControlVariantDog3.10.DDD_YOUR_MIND_IS_HERE_WITH_US".T(), 0.4f);
        WaitRealtime(6); 

        // Two disconnect rounds follow; both wait for the leave-to-menu input, the first with a
        // reply delay of 2 and the second with 3.
        AddTryDisconnectPhase("TheyAreYourTools_C_2FlowControlVariantDog3.11.TRY_TO_DISCONNECT".T(),2, "TheyAreYourTools_C_2FlowControlVariantDog3.02.MAYBE_WE_WON_T_LET_YOU".T(), 2);
        WaitRealtime(1.0f);

        AddTryDisconnectPhase("TheyAreYourTools_C_2FlowControlVariantDog3.12.TRY_AGAIN".T(), 0.4f, "TheyAreYourTools_C_2FlowControlVariantDog3.03.WE_COULD_KEEP_YOU_HERE_FOREVER".T(), 3f);
        WaitRealtime(1.0f);

        WaitRealtime(2f);
        DisplayText("TheyAreYourTools_C_2FlowControlVariantDog3.15.LET_S_HAVE_A_LITTLE_CHAT".T(),60.8f);

        AddWaitForEscapePhase();
        ImplementedAction(()=>flow.LoadNextLevelWithTunnelsWithoutScramble());
    }

    /// <summary>
    /// Adds one disconnect round: a menu-locking phase, the prompt, an escape wait that plays
    /// StaticPunch when the input arrives, a phase that clears text and subtitle, and then the
    /// reply with a wait sized to it.
    /// </summary>
    void AddTryDisconnectPhase(string promptText, float delay1, string replyText, float delay2)
    {
        NewPhase()
            .OnStart(()=>{ Pause.Instance.MenuAllowed = false; })
            .EndInstantly();

        DisplayText(promptText,delay1);
        AddWaitForEscapePhase()
            .OnEnd(()=>{
                CameraEffectsManager.Instance["StaticPunch"].Play();
            });

        NewPhase()
            .OnStart(()=>{
                TextManager.THIS.Clear();
                TextManager.SetSHGUISubtitle("",true);
            })
            .EndInstantly();

        DisplayText(replyText,delay2);
        // The wait allows delay2 for each '|'-separated part, plus one extra. A reply "A|B" with
        // delay2 of 3 gives 3 * (2 + 1) = 9.
        WaitRealtime(delay2 * (replyText.Split( new char[]{'|'} ).Length + 1)  );
    }
    /// <summary>
    /// Returns the phase so callers can chain more handlers, as AddTryDisconnectPhase does with
    /// OnEnd.
    /// </summary>
    LevelPhase AddWaitForEscapePhase()
    {
        return NewPhase()
            .OnStart(()=>{
                subtitleShownForCurrentRequest = false;
                subtitleShownDelay = 2;
                TextManager.SetSHGUISubtitle("",true);
            })
            .OnUpdate(()=>{
                // Counts down in unscaled time, so the prompt still appears when the time scale is
                // zero. Starting from 2 at 60 frames per second, the prompt shows after about 120
                // frames.
                subtitleShownDelay -= Time.unscaledDeltaTime;
                if (!subtitleShownForCurrentRequest && subtitleShownDelay < 0)
                {
                    subtitleShownForCurrentRequest = true;
                    TextManager.SetSHGUISubtitle("ESC_TO_DISCONNECT_INPUT".T(),true);
                }
            })
            .EndCondition(()=>InputSystem.SHInput.general.GetInput().LeaveToMenu);

    }

    /// <summary>
    /// text1 is never used; only introText appears in the intro.
    /// </summary>
    void AddCustomChatIntro(string text1, string introText)
    {
        // Builds a private two-phase animation. The first phase scrolls the voices view to
        // position 6, writes introText there and ends when that position finishes; the second
        // phase kills the timeline. flow.PlainTextIntro then runs it.
        var timeline = new SHGUIanimationtimeline();
        var voices = new APPvoices();
        timeline.AddSubView(voices);

        timeline.NewPhase()
            .OnStart(()=>{
                voices.ScrollToPosition(6, false);
                voices.DisplayContentAtPosition(introText,false,6,22);
            })
            .EndCondition(()=>{ return voices.IsPositionFinished(6); });
        timeline.NewPhase()
            .OnStart(()=>{
                timeline.Kill();
            });


        ImplementedAction(()=>flow.PlainTextIntro(timeline, true, false));
    }
}
