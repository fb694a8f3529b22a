/*
 * Runs the cage variant of the cyberspace level as a queued timeline. The player is teleported
 * into the cage, sees a hotswitch notice, hears the cage loop fade in and gets two prompts; after
 * the door opens, walking into the ending trigger fades the audio and loads the next level. The
 * background loop is a captured local set in one step and faded in a later one, so those steps
 * must stay in order. AddEndlessQuestion is separate: it stops the player and shows a yes/no
 * choice that returns after a delay until yes is chosen.
 */
using UnityEngine;
 
using Assets.Scripts;
using Assets.Scripts.Utilities;

public class piCyberSpace1_EFlowControlVariant_1 : LevelTimeline
{
    public GameObject CageCenter;
    public GameObject DogCageDoor;
    public GameObject FloorUnderDogCage;
    public GameObject CageBack;
    public GameObject Lookat;
    public GameObject FinalLight;
    public GameObject EndingTrigger;

    /// <summary>
    /// Starts false and is set only by the yes branch of AddEndlessQuestion.
    /// </summary>
    private bool doesPlayerWantEndless = false;

    private void Start()
    {
        // Entering ^cyberspace^
        Init();
        // The cage back is shown and the floor under the cage removed before the load wait; the
        // teleport to CageCenter happens after loading.
        Activate(CageBack);
        Deactivate(FloorUnderDogCage);
        WaitForLevelLoad();
        TeleportPlayer(CageCenter);
        FadeInWithoutHotswitch();

        ExecuteFunction(delegate
        {
            cyberflow.AsciiFilter();
            Utilities.CameraEffects.CameraEffectsManager.Instance["BlackMenuIn"].Play();
        });
        Deactivate(FinalLight);


        ExecuteFunction(delegate
        {
            AudioManager.Instance.AudioFadeOutBGFader();
            AudioManager.Instance.PlayClip(
                AudioManager.AudioClips["HOTSWITCH_USED_END"],
                sfxvol: 0.5f, mixerInterfaceSFX: AudioManager.Instance.mixerInterfaceSFX);

            // A 3-second empty view on top of everything, matching the 3 s wait after it, while
            // the hotswitch end clip plays and the background fader goes down.
            SHGUItempview popup = new SHGUItempview(3f);
            popup.dontDrawViewsBelow = true;
            popup.allowCursorDraw = false;
            SHGUI.current.AddViewOnTop(popup);
        });
        WaitRealtime(3f);

        ExecuteFunction(delegate
        {
            SHGUItempview hotswitchIncreased = new SHGUItempview(6.5f);
            hotswitchIncreased.AddSubView(
                new APPingamepopup(
                    text: "piCyberSpace1_EFlowControlVariant_1.01.YOU_ARE_STILL_WEAK_NOW_BACK_TO".T(),
                    align: SHAlign.Center,
                    fullWidth: false).SetShowInstructions(false));
            // Shifted one column right; the 7 s wait after it outlasts the 6.5 s popup by half a
            // second.
            hotswitchIncreased.x++;
            hotswitchIncreased.dontDrawViewsBelow = true;
            hotswitchIncreased.allowCursorDraw = false;
            SHGUI.current.AddViewOnTop(hotswitchIncreased);
        });
        WaitRealtime(7f);

        AudioSource bgLoop = null;

        ExecuteFunction(delegate
        {
            AudioManager.Instance.AudioFadeIntBGFader();
            AudioManager.Instance.PlayClip(
                AudioManager.AudioClips["CyberCagePlayerAppear"],
                sfxvol: 1f, mixerInterfaceSFX: AudioManager.Instance.mixerInterfaceSFX);

            // The loop starts at volume 0 and is raised to 0.1 by AudioFadeIn; the reference is
            // kept for the fade-out at the ending trigger.
            bgLoop = AudioManager.Instance.PlayClip(
                AudioManager.AudioClips["CyberCageBackgroundLoop"],
                null, 0.0f, AudioManager.Instance.mixerInterfaceSFX,
                128, false, true);
            bgLoop.gameObject.AddComponent<AudioFadeIn>().desiredVolume = 0.1f;
        });

        ExecuteFunction(delegate
        {
            flow.MakePlayerLookAt(Lookat.transform);
        });
        // Timing: the 20 s, 10 s and 7.5 s waits put the door opening 37.5 s after the cage loop
        // starts.
        Interpolator("StaticPunch");
        WaitRealtime(20);

        ExecuteFunction(delegate
        {
            AppAsciiGame.Instance.DisplayPrompter("piCyberSpace1_EFlowControlVariant_1.01.SOMETHING_IS_HOLDING_YOU_BACK".T());
        });
        WaitRealtime(10);
        ExecuteFunction(delegate
        {
            AppAsciiGame.Instance.DisplayPrompter("piCyberSpace1_EFlowControlVariant_1.02.YOU_MUST_SET_YOURSELF_FREE".T());
        });
        WaitRealtime(7.5f);

        Deactivate(DogCageDoor);
        Activate(FinalLight);
        Interpolator("StaticPunch");
        ExecuteFunction(delegate
        {
            AudioManager.Instance.PlayClip(
                AudioManager.AudioClips["CyberCageOpenDoor"],
                sfxvol: 1f, mixerInterfaceSFX: AudioManager.Instance.mixerInterfaceSFX);



            // GetComponentInChildren returns null if FinalLight has no AudioSource in its
            // children, and Play would then throw, so the light needs one.
            FinalLight.GetComponentInChildren<AudioSource>().Play();
        });
        WaitUntilPlayerEntersTrigger(EndingTrigger);
		
        ExecuteFunction(delegate
        {
			//Cyber fade out
            bgLoop.gameObject.AddComponent<AudioFadeOutAndDestroy>();
            FinalLight.GetComponentInChildren<AudioSource>().gameObject.AddComponent
                <AudioFadeOutAndDestroy>();
			
            flow.LoadNextLevel();
        });

        // Stopping the timeline
        Wait(10000000);
    }

    /// <summary>
    /// Asks the endless question with the player stopped. No kills the choice, punches, frees the
    /// player and schedules the same question again through DelayedInvokeMarshal with a delay of 4,
    /// so it keeps returning until Yes frees the player and sets doesPlayerWantEndless.
    /// </summary>
    private void AddEndlessQuestion()
    {
        string text = "piCyberSpace1_EFlowControlVariant_1.03.DO_YOU_WANT_TO_UNLOCK_ENDLESS".T();
        SHGUIchoice temp = new SHGUIchoice(text,
            SHGUI.current.GetCenterX(""),
            SHGUI.current.GetCenterY());
        temp.dontDrawViewsBelow = false;
        temp.allowCursorDraw = false;
        
        temp.SetOnNo(delegate
        {
            temp.Kill();
            Utilities.CameraEffects.CameraEffectsManager.Instance["RedTextPunch"].Play();
            PlayerController.Instance.Unstop();
            Assets.Scripts.Utilities.DelayedInvokeMarshal.Instance.Enqueue(() =>
            {
                AddEndlessQuestion();
            }, 4);
        });
        temp.SetOnYes(delegate
        {
            temp.Kill();
            PlayerController.Instance.Unstop();
            doesPlayerWantEndless = true;
        });

        // The punch and Stop happen before the view is added, and both answer handlers call
        // Unstop, so the player is stopped only while a choice is open.
        Utilities.CameraEffects.CameraEffectsManager.Instance["RedTextPunch"].Play();
        PlayerController.Instance.Stop();

        SHGUI.current.AddViewOnTop(temp);
    }
}
