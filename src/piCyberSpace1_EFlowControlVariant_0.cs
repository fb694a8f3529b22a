/*
 * Drives one variant of a cyberspace level as a queued timeline. Start registers its steps in
 * order: a fade-in, an intro, an automatic walk, trigger waits, timed prompts and two ASCII apps,
 * ending with loading the next level. Each step runs only after the one before it. Locals such as
 * the audio sources are captured by the step delegates, so a value set in one step is read by a
 * later one and depends on that order. RestoringMemory, ShowOnlyBrain and DrawBrain each queue a
 * self-contained ASCII animation, and the two brain builders share PrepareCoverStringForASCIIArt
 * to build a blank mask shaped like the art.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
 
using Assets.Scripts;
using Assets.Scripts.Utilities;

public class piCyberSpace1_EFlowControlVariant_0 : LevelTimeline
{
    public List<SHGUIchatpositioner> textVoices = new List<SHGUIchatpositioner>();

    /// <summary>
    /// Destination passed to cyberflow.PrepareAutoWalk in the step that runs after the intro; the
    /// walk itself starts only in the later AutoWalk step.
    /// </summary>
    public Transform AutoWalkTarget;

	public GameObject EndingVariant;
    public GameObject EndingWallToBeRemoved;
	public GameObject AppTrigger;
    /// <summary>
    /// Switched off when the timeline starts and switched on again only after the roar app returns.
    /// </summary>
    public GameObject EndingPillars;
    public GameObject VoicesTextTrigger;
    public GameObject DisableDOFTrigger;
    public GameObject RestoringMemoryTrigger;
    public GameObject ShowBrainTrigger;
    public GameObject DogCageTrigger;

    public GameObject DogCage;
    /// <summary>
    /// Deactivated 1.5 s after player actions are unblocked, just before the timeline waits for
    /// AppTrigger.
    /// </summary>
    public GameObject DogExit;
    public GameObject FloorUnderDogCage;
    public GameObject DogCageBack;

    /// <summary>
    /// Faded in to volume 0.1 in the cage-closing step, while NearCageBGSound is faded out over one
    /// second and destroyed in that same step; both must be assigned or that step throws when
    /// reading gameObject.
    /// </summary>
    public AudioSource CageBGSound;
    public AudioSource NearCageBGSound;

    private void Start()
    {

        // Set synchronously in Start, before any queued step runs, so the flag is already true
        // while the level is still loading.
        SaveManager.Instance.SetValue("hotswitchReady", true);

        // Entering ^cyberspace^
        Init();
        // Queued before WaitForLevelLoad, so these objects are switched off before the load wait
        // rather than after it.
        Deactivate(FloorUnderDogCage);
        Deactivate(EndingPillars);
        WaitForLevelLoad();
        FadeInWithoutHotswitch();

        ExecuteFunction(delegate
        {
            // Disabling Crosshair
            Crosshair2D.Instance.DisableHard();
            Crosshair2D.Instance.SetEnabled(false);
        });


        // The queued steps after this one wait for the intro to report completion, the same way
        // the server variant's IsGrounded step holds its timeline.
        ImplementedAction(() =>
        {
            return cyberflow.CyberIntro("ReturnThroughCipherSpace");
        });

        ExecuteFunction(delegate
        {
            // Runs only after the intro has completed; from here the pause menu is blocked and
            // player restart is allowed.
            Pause.Instance.MenuAllowed = false;
            // [!] Added console actions allow
            PlayerActions.CURRENT.allowPlayerRestart = true;
            // [!] Added initial ascii masking
            cyberflow.AsciiFilter();

            Utilities.CameraEffects.CameraEffectsManager.Instance["BlackMenuIn"].Play();

            // Prepares the walk toward AutoWalkTarget with the arguments 12 and 15.
            cyberflow.PrepareAutoWalk(AutoWalkTarget, 12f, 15f);

            // Disabling Crosshair
            Crosshair2D.Instance.DisableHard();
            Crosshair2D.Instance.SetEnabled(false);
        });

        // Declared outside the steps so the sound started in the next step can be faded out by the
        // step after the walk; it stays null until that step runs, so moving the fade-out step
        // earlier would dereference null.
        AudioSource CyberTunnelsInSound = null;

        ExecuteFunction(() =>
        {
            CyberTunnelsInSound = AudioManager.Instance.PlayClip(
                AudioManager.AudioClips["CyberTunnelsIn"],
                null, 1f, AudioManager.Instance.mixerInterfaceSFX,
                128, true, false, false);
        });

        // Gameplay
        ImplementedAction(() =>
        {
            // The walk holds the timeline until AutoWalk reports completion, so the tunnel sound
            // keeps playing for the whole walk.
            return cyberflow.AutoWalk(true);
        });

        ExecuteFunction(delegate
        {
           // Fades the tunnel loop out over half a second and destroys it, then plays a short end
           // cue at volume 0.05.
           CyberTunnelsInSound.gameObject.AddComponent<AudioFadeOutAndDestroy>().fadeoutTime = 0.5f;

           AudioManager.Instance.PlayClip(
                AudioManager.AudioClips["CyberAutoWalkEnd"],
                sfxvol: 0.05f, mixerInterfaceSFX: AudioManager.Instance.mixerInterfaceSFX);
        });
		
		
        Activate(EndingVariant);
        
        // Evaluated when Start runs, not when the tutorial appears; the readable movement keys and
        // the localized mouse hint become the message's two arguments.
        string WSADQEkeys = Assets.Scripts.SHGame.Instance.ControlsSettings.GetReadableMovementKeys();
        RequestTutorialMessage("MOVE_TUTORIAL_INPUT", "walking", 0f, 8f, new string[2]
        {
            WSADQEkeys,
            "TUTORIAL_MOUSE".T()
        });

        
        // Triggers are awaited in this order, so entering DogCageTrigger only counts after
        // DisableDOFTrigger has been entered.
        WaitUntilPlayerEntersTrigger(DisableDOFTrigger);
        WaitUntilPlayerEntersTrigger(DogCageTrigger);

        ExecuteFunction(delegate
        {
            AudioManager.Instance.PlayClip(
                    AudioManager.AudioClips["Sounds/Source/R_terminal_newline_3"],
                    null, 0.2f, AudioManager.Instance.mixerInterfaceSFX,
                    128, true, false, false);
        });


        // Closing the cage: the back wall appears with a punch, then the close sound and the
        // background-sound swap follow in one step.
        Activate(DogCageBack);
        Punch();

        ExecuteFunction(delegate
        {
            AudioManager.Instance.PlayClip(AudioManager.AudioClips["CyberCageClose"], null, 1f,
                AudioManager.Instance.mixerInterfaceSFX, 128, true, false, false);

            CageBGSound.gameObject.AddComponent<AudioFadeIn>().desiredVolume = 0.1f;

            NearCageBGSound.gameObject.AddComponent<AudioFadeOutAndDestroy>().fadeoutTime = 1f;
        });
        // Timing: 1.5 s to the second punch plus 2.1 s means the first prompt appears 3.6 s after
        // the cage closes, and each prompt then holds for 6.75 s.
        WaitRealtime(1.5f);
        Punch();
        WaitRealtime(2.1f);
        ExecuteFunction(delegate { AppAsciiGame.Instance.DisplayPrompter("piCyberSpace1_EFlowControlVariant_0.01.THE_SYSTEM_WILL_SET_YOU_FREE".T()); });
        WaitRealtime(6.75f);
        ExecuteFunction(delegate { AppAsciiGame.Instance.DisplayPrompter("piCyberSpace1_EFlowControlVariant_0.02.YOU_NEED_TO_BE_SHAPED".T()); });
        WaitRealtime(6.75f);
        ExecuteFunction(delegate
        {
            // Released after the second prompt, so the shaping app starts with no forced look-at
            // and no crosshair.
            Crosshair2D.Instance.SetEnabled(false);
            LevelFlowControl.Instance.ReleasePlayerLookAt();
        });

        WaitRealtime(1f);

        // Created while Start runs and launched later by RunSHApp; cursor drawing is turned off on
        // it beforehand.
        APPshaping2 shapingApp = new APPshaping2();
        shapingApp.allowCursorDraw = false;

        // Holds the looping shaping track; the step before the roar app fades this instance out
        // and reuses the variable for the looping end track.
        AudioSource shapingSource = null;
        ExecuteFunction(() =>
        {
            // Fades the two named wind loops before the looping shaping track starts.
            AudioManager.Instance.FindObjectAndFade("ATM: windloop cage", 1f, 0f, true, true);
            AudioManager.Instance.FindObjectAndFade("ATM: windloop (2)", 1f, 0f, true, true);

            shapingSource = AudioManager.Instance.PlayClip(
                AudioManager.AudioClips["CyberShaping"],
                sfxvol: 0.5f, mixerInterfaceSFX: AudioManager.Instance.mixerInterfaceSFX, loop: true);
        });

        // Not waited and not killed: the shaping app stays up until the roar app after it kills it.
        RunSHApp(shapingApp, wait: false, kill: false);

        APProar roarApp = new APProar();

        ExecuteFunction(delegate
        {
            {
                // Attaches the fade-out to the current shaping source before the variable is
                // reassigned, so the old source is the one destroyed and the new looping end track
                // keeps playing.
                shapingSource.gameObject.AddComponent<AudioFadeOutAndDestroy>();
                shapingSource = AudioManager.Instance.PlayClip(
                AudioManager.AudioClips["CyberShapingEnd"],
                sfxvol: 1f, mixerInterfaceSFX: AudioManager.Instance.mixerInterfaceSFX, loop: true);
            }


            Crosshair2D.Instance.SetEnabled(false);
            LevelFlowControl.Instance.ReleasePlayerLookAt();
        });
        // The roar app kills the shaping app launched before it, and is awaited.
        RunSHApp(roarApp, wait: true, kill: true);


        // After the roar app returns, the pillars are shown and player actions are unblocked
        // before DogExit is removed.
        Activate(EndingPillars);
        ExecuteFunction(delegate
        {
            flow.BlockPlayerActions(block: false);
            
        });
        

        WaitRealtime(1.5f);
        Deactivate(DogExit);
        WaitUntilPlayerEntersTrigger(AppTrigger);

        ExecuteFunction(delegate
        {
            Crosshair2D.Instance.SetEnabled(false);
        });
        ImplementedAction(flow.LoadNextLevel);
    }

    

    /// <summary>
    /// Queues a full-screen ASCII sequence. A centered, localized memory-restore message sits with
    /// a scroll console that fills every row, streams 128 glitch lines and then kills its own host
    /// view from its last queued action.
    /// </summary>
    private void RestoringMemory()
    {
        // Making ascii bg view
        SHGUIview morseFreeWordsView = new SHGUIview();
        morseFreeWordsView.allowCursorDraw = false;
		morseFreeWordsView.dontDrawViewsBelow = false;
		
		string memoryRestoreText = "piCyberSpace1_EFlowControlVariant_0.03.RESTORING_MEMORY_IMAGE".T();
        SHGUIguruchatwindow chat = new SHGUIguruchatwindow();
        chat.showInstructions = false;
        chat.SetAlign(SHAlign.Center);
        // Content is the localized text behind the same markup prefix that DrawBrain uses for its
        // final popup.
        chat.SetContent("^Fr^Cr^M2" + memoryRestoreText);
        chat.PunchIn(1f);

        SHGUIchatpositioner chatpositioner = new SHGUIchatpositioner(SHGUIchatposition.Center);
        chatpositioner.x = SHGUI.current.GetCenterX("");
        chatpositioner.y = SHGUI.current.GetCenterY();
        
        chatpositioner.AddChat(chat);

        // The chat is centered by the width of the localized text and placed one row above the
        // screen center, while the positioner is centered on an empty string.
        chat.x = SHGUI.current.GetCenterX(memoryRestoreText);
        chat.y = SHGUI.current.GetCenterY() - 1;


        APPscrollconsole memoryRestoreScrollConsole = null;
        memoryRestoreScrollConsole = (morseFreeWordsView.AddSubView(
            new APPscrollconsole()) as APPscrollconsole);
        // Console resets input axes?
        memoryRestoreScrollConsole.resetInputAxes = false;
        // The console begins with a 2.5 s pause; resetInputAxes stays off until the first queued
        // action turns it back on.
        memoryRestoreScrollConsole.AddWait(2.5f);


        // One line per screen row with zero delay, so the console fills at once; with a
        // resolutionY of 24 that queues 24 copies of the localized string.
        for (int i = 0; i < SHGUI.current.resolutionY; ++i)
            memoryRestoreScrollConsole.AddTextToQueue(
                "piCyberSpace1_EFlowControlVariant_0.01.".T(),
                0.0f, 'w', 0);


        // Runs after the fill lines: adds a rectangle from row 16 spanning the full resolution
        // beneath the other subviews and turns input-axis resetting back on.
        memoryRestoreScrollConsole.AddAction(() =>
        {
            morseFreeWordsView.AddSubViewBottom(
                new SHGUIrect(x: 0, y: 16,
                SHGUI.current.resolutionX, SHGUI.current.resolutionY, '0', '█', 2));
            memoryRestoreScrollConsole.resetInputAxes = true;
        });

        // Slow speed
        for (int i = 0; i < 128; ++i)
        {
            // Each of the 128 lines is a GetGlitchString(40) result passed through HexString and
            // queued with a 0.01 delay.
            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
            stringBuilder.Append(StringScrambler.GetGlitchString(40));
            memoryRestoreScrollConsole.AddTextToQueue(HexString(stringBuilder.ToString()), 0.01f, 'w', 0);
        }

        // The last console action kills the host view, so the whole sequence ends once the glitch
        // lines have scrolled.
        memoryRestoreScrollConsole.AddAction(() =>
        {
            if (morseFreeWordsView != null)
                morseFreeWordsView.Kill();
        });
        
        morseFreeWordsView.AddSubView(chatpositioner);

        // Launched and awaited; BlackMenuIn plays forward when the launch starts and reversed when
        // it ends, bracketing the ASCII view.
        ImplementedAction(() => flow.LaunchSHGUIApp(morseFreeWordsView, wait: true
        )).OnStart(() =>
        {
            Utilities.CameraEffects.CameraEffectsManager.Instance["BlackMenuIn"].Play();
        }).OnEnd(() =>
        {
            Utilities.CameraEffects.CameraEffectsManager.Instance["BlackMenuIn"].Play(Utilities.CameraEffects.PlayMode.Reversed);
        });

        ExecuteFunction(delegate
        {
            // Disabling Crosshair
            Crosshair2D.Instance.SetEnabled(false);
        });
    }

    /// <summary>
    /// Queues a timeline that kills itself when finished. For 5 s, a cover string over the filled
    /// brain art is redrawn inside a framed background with a value falling from 1 to 0, followed
    /// by a 1 s rest.
    /// </summary>
    private void ShowOnlyBrain()
    {
		// The raw art string is used only to build the cover mask; the displayed text comes from
		// GetCenteredAsciiArt with the same name.
		string asciiArt = SHGUI.current.GetASCIIartByName("BrainFilled");
		SHGUItext brainView = SHGUI.current.GetCenteredAsciiArt("BrainFilled", 32, 12);
		
        SHGUIanimationtimeline drawBrainProgressTimeline = new SHGUIanimationtimeline();
        drawBrainProgressTimeline.KillOnFinish = true;
        drawBrainProgressTimeline.dontDrawViewsBelow = false;

        drawBrainProgressTimeline.AddSubViewBottom(brainView);

        SHGUIanimationphase drawBrainProgressTimelinePhase = drawBrainProgressTimeline.NewPhase();
        string brainCover = PrepareCoverStringForASCIIArt(asciiArt);

        // Frame
        SHGUIview brainFrame = new SHGUIview();
        // The border sits at -1,-1 relative to the 25 by 10 background; the whole frame is moved
        // to the brain's coordinates when the phase starts.
        SHGUIframe brainBorder = new SHGUIframe(-1, -1, 25, 10);
        SHGUIrect brainBg = new SHGUIrect(0, 0, 25, 10, '0', SHGUI.NonBreakingSpace, 2);
        brainBg.AddSubView(brainBorder);
        brainFrame.AddSubView(brainBg);


        drawBrainProgressTimelinePhase
            .OnStart(delegate
            {
                brainView.PunchIn();
                brainBg.PunchIn(0.7f);

                // Added and aligned only at phase start, when brainView already holds its centered
                // position.
                drawBrainProgressTimeline.AddSubViewBottom(brainFrame);
                brainFrame.x = brainView.x;
                brainFrame.y = brainView.y;
            })
            .OnRedraw(delegate
            {
                // The last argument is 1 minus the phase progress: 1 at the start, 0.5 at 2.5 s
                // and 0 at 5 s.
                SHGUI.current.DrawTextProgress(brainCover,
                    brainView.x, brainView.y,
                    col: '0',
                    1f - drawBrainProgressTimelinePhase.GetProgress());
            })
            .OnEnd(delegate
            {
            })
            .EndAfter(5f);

        SHGUIanimationphase restPhase = drawBrainProgressTimeline.NewPhase();
        restPhase.EndAfter(1.0f);

        ImplementedAction(() => flow.LaunchSHGUIApp(drawBrainProgressTimeline, wait: true)).OnStart(() =>
        {
            Utilities.CameraEffects.CameraEffectsManager.Instance["BlackMenuIn"].Play();
        }).OnEnd(() =>
        {
            Utilities.CameraEffects.CameraEffectsManager.Instance["BlackMenuIn"].Play(Utilities.CameraEffects.PlayMode.Reversed);
        });

        ExecuteFunction(delegate
        {
            // Disabling Crosshair
            Crosshair2D.Instance.SetEnabled(false);
        });
    }
    
    /// <summary>
    /// Queues and awaits a brain sequence. The hidden brain art has its cover drawn for 5 s and is
    /// then shown, held for 1 s and killed with a slower fade at the end of a 2 s phase. Localized
    /// multi-line chat follows, then a final 4 s popup.
    /// </summary>
    private void DrawBrain()
    {
		string asciiArt = SHGUI.current.GetASCIIartByName("Brain");
		SHGUItext brainView = SHGUI.current.GetCenteredAsciiArt("Brain", 32, 12);
		// Shifted four columns left of the centered position; the cover is drawn at brainView.x,
		// so it stays aligned with the art.
		brainView.x -= 4;
		
        SHGUIanimationtimeline drawBrainProgressTimeline = new SHGUIanimationtimeline();
        drawBrainProgressTimeline.KillOnFinish = true;

        // Hidden and punched in with 0 so the art is not shown while the cover is drawn; it is
        // unhidden and punched in again when the cover phase ends.
        brainView.hidden = true;
        brainView.PunchIn(0);
        drawBrainProgressTimeline.AddSubViewBottom(brainView);

        SHGUIanimationphase drawBrainProgressTimelinePhase = drawBrainProgressTimeline.NewPhase();
        string brainCover = PrepareCoverStringForASCIIArt(asciiArt);

        drawBrainProgressTimelinePhase
            .OnRedraw(delegate
            {
                SHGUI.current.DrawTextProgress(brainCover,
                    brainView.x, brainView.y,
                    col: '0',
                    1f - drawBrainProgressTimelinePhase.GetProgress());
            })
            .OnEnd(delegate
            {
                brainView.hidden = false;
                brainView.PunchIn(0);
            })
            .EndAfter(5f)
            ;

        SHGUIanimationphase restPhase = drawBrainProgressTimeline.NewPhase();
        restPhase.EndAfter(1.0f);

        SHGUIanimationphase killBrainPhase = drawBrainProgressTimeline.NewPhase();
        killBrainPhase.OnEnd(delegate
        {
            // The fade-out speed is overridden to 0.2 just before Kill, at the end of the 2 s
            // phase.
            brainView.overrideFadeOutSpeed = 0.2f;
            brainView.Kill();
        }).EndAfter(2f);

        // ListT expands the key into several strings, which are handed to AddMultiChatPhase as one
        // array.
        string[] strings = "piCyberSpace1_EFlowControlVariant_0.04.YOU_CAME_BACK__WE_COULD_USE_SOMEONE".ListT().ToArray();
        drawBrainProgressTimeline.AddMultiChatPhase(strings);
        
        // Shared by the last phase's handlers: created on start and killed on end, so it is null
        // until that phase begins.
        SHGUIguruchatwindow popup = null;

        SHGUIanimationphase lastWarning = drawBrainProgressTimeline.NewPhase();
        lastWarning.OnStart(delegate
        {
            string text = "piCyberSpace1_EFlowControlVariant_0.05.WE_WILL_TEACH_YOU".T();
            popup = new SHGUIguruchatwindow();
            popup.showInstructions = false;
            popup.SetAlign(SHAlign.Center);
            popup.SetContent("^Fr^Cr^M2" + text);
            popup.PunchIn(1f);
            popup.x = SHGUI.current.GetCenterX(text);
            popup.y = SHGUI.current.GetCenterY() - 1;
            drawBrainProgressTimeline.AddSubView(popup);
        }).OnEnd(delegate
        {
            popup.Kill();
        }).EndAfter(4f);
        // Awaited and killed, so the next queued step runs only after the whole brain timeline has
        // finished.
        RunSHApp(drawBrainProgressTimeline, wait: true, kill: true);
    }

    /// <summary>
    /// Builds a mask with the same layout as the art: newlines and spaces are copied, and every
    /// other character becomes a non-breaking space. For 'ab c', a newline and 'd', the result is
    /// NBSP, NBSP, space, NBSP, newline, NBSP, so the length and line breaks match. Empty art gives
    /// an empty mask, and a null string throws on Length.
    /// </summary>
    string PrepareCoverStringForASCIIArt(string asciiArt)
    {
        System.Text.StringBuilder improvedBrainCover = new System.Text.StringBuilder();
        for (int i = 0; i < asciiArt.Length; ++i)
        {
            if (asciiArt[i] == '\n')
            {
                improvedBrainCover.Append('\n');
            }
            else if (asciiArt[i] == ' ')
            {
                improvedBrainCover.Append(' ');
            }
            else
            {
                improvedBrainCover.Append(SHGUI.NonBreakingSpace);
            }
        }
        return improvedBrainCover.ToString();
    }
}
