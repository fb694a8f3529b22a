/*
 * Runs a short dog scene as queued steps: an intro chat with player actions blocked, walk and
 * stand-still prompts, and a click-through ending. A looping disconnect sound then fades in, plays
 * under the last line and fades out before the level changes. The two audio fields carry the
 * looping source from the step that creates it to the later step that fades it out, so those steps
 * must keep their order.
 */
using UnityEngine;
using Bitmask = System.UInt32;
using Utilities.CameraEffects;
using Utilities;
using System;

public class TheyAreYourTools_C_2FlowControlVariantDog1 : LevelTimeline
{
    public GameObject StandStillThrowables, DogLookAt, TeleportToDog, TeleportPower;

    /// <summary>
    /// Set in one queued step and read in a later one; it stays null until the step after the
    /// click-through ending has run.
    /// </summary>
    AudioSource disconnectLoop;
    AudioFadeIn fadeofdisconnectLoop;

    void Start()
    {
        Init();
        WaitForLevelLoad();

        Deactivate(TeleportPower);

        TeleportPlayer(TeleportToDog);
        MakePlayerLookAt(DogLookAt);

        ChatIntro("TheyAreYourTools_C_2FlowControlVariantDog1.01.THE_TUTORIAL".T(), false, 32, false, true, false);
        ExecuteFunction(() => { flow.AudioFadeInSubmasterChannel(0.5f); });
        BlockPlayerActions(true);
        ReactToPlayerMovement(6);
        WaitUntilNoTextOnScreen();
        WaitRealtime(1.5f);
        BlockPlayerActions(false);
        DisplayText("TheyAreYourTools_C_2FlowControlVariantDog1.02.WALK".T(), 1f);
        ReactToPlayerNotMovement(6);
        WaitUntilNoTextOnScreen();
        WaitRealtime(0.5f);
        DisplayText("TheyAreYourTools_C_2FlowControlVariantDog1.03.GOOD".T(), 0.4f);
        Interpolator("StaticPunch");
        WaitRealtime(0.5f);
        WaitUntilNoTextOnScreen();
        StayAWhileAndListen(8, true);
        WaitRealtime(1f);
        DisplayText("TheyAreYourTools_C_2FlowControlVariantDog1.04.GOOD_DOG".T(), 1.5f);

        WaitRealtime(2f);

        ImplementedAction(() => flow.SuperHotSuperHotEndingClickThrough(3));
        ExecuteFunction(() =>
        {
            disconnectLoop = AudioManager.Instance.PlayClip(AudioManager.AudioClips["DisconnectLooping"], null, 0, AudioManager.Instance.mixerInterfaceSFX, 128, true, true);
            disconnectLoop.gameObject.AddComponent<AudioFadeIn>();
            fadeofdisconnectLoop = disconnectLoop.gameObject.GetComponent<AudioFadeIn>();
            // The fade-in target is a volume of 0.5, reached over a fadeinTime of 5.
            fadeofdisconnectLoop.desiredVolume = 0.5f;
            fadeofdisconnectLoop.fadeinTime = 5f;

        });
        WaitRealtime(3.5f);

        DisplayText("TheyAreYourTools_C_2FlowControlVariantDog1.05.YOU_ARE_NOT_IN_DDDDD_CONTROL".T(),0.4f);
        WaitUntilNoTextOnScreen();
        ExecuteFunction(()=> { var fade = disconnectLoop.gameObject.AddComponent<AudioFadeOutAndDestroy>(); fade.fadeoutTime = 1; });
        WaitRealtime(0.5f);

        ImplementedAction(()=>flow.LoadNextLevel());

        // These steps are queued after the next-level load; EndWithReplay is cleared before the
        // ending call runs.
        ExecuteFunction(()=>
        {
            flow.EndWithReplay = false;
        });
        ImplementedAction(()=>flow.SuperHotSuperHotEnding());
    }
}
