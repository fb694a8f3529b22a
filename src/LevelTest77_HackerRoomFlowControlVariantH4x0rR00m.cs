/*
 * Scripts the hacker-room variant as steps and phases set up in Start. After an intro chat, the
 * player walks through a chain of triggers. One trigger hands the view to a security camera for a
 * bounded phase before the player camera returns. Later triggers add static, raise the hacker
 * light and close the room, where disconnect messages loop until the hacker body has been stunned.
 * Player actions are then blocked, the death ending plays and the next level loads, with
 * hackerFlow supplying the callback at each stage.
 */
using UnityEngine;
using Assets.Scripts;
using Utilities;
using Utilities.CameraEffects;

public class LevelTest77_HackerRoomFlowControlVariantH4x0rR00m : LevelTimeline
{
    public GameObject DirLightsHacker, DirLightsDog;
    public GameObject HackerTextTriggers;
    public GameObject TeleportToHacker, LookAtOrigins3, PlaneSamolotHacker, NoEscapeCube, SecurityCamera;
    public HackerCameraObjectTransformer SecurityCameraTransformer;
    public GameObject TriggerMonitor,
        TriggerSecurityCamOff,
        TriggerPersistentStatic,
        TriggerPokojHackera,
        TriggerIntensifyLight,
        TriggerRoomView1,
        TriggerRoomView2,
        TriggerRoomView3;
    public PejAiBody HackerEnemyBody;

    public HackerFlowControl hackerFlow;
    public Light HackerDirectionalLight;

    void Start()
    {
        Init();

        hackerFlow = GetComponent<HackerFlowControl>();

        WaitForLevelLoad();
        Activate(DirLightsHacker);
        Deactivate(DirLightsDog);
        Activate(HackerTextTriggers);
        TeleportPlayer(TeleportToHacker);
        WaitRealtime(0.1f);
        ExecuteFunction(() =>
        {
            HackerEnemyBody.GetComponent<Animator>().SetLayerWeight(7, 1);
        });

        ChatIntro("LevelTest77_HackerRoomFlowControlVariantH4x0rR00m.01.YOU_DIDN_T_KEEP_YOUR_WORD".T());

        ExecuteFunction(() => { flow.AudioFadeInSubmasterChannel(0.5f); });

        Interpolator("HotswitchRealtime");
        Interpolator("HotswitchRealtime");

        MakePlayerLookAt(LookAtOrigins3);
        WaitRealtime(1);

        DisplayText("LevelTest77_HackerRoomFlowControlVariantH4x0rR00m.01.PAY_YOURSELF_A_VISIT".T(), 3.0f);
        WaitRealtime(0.5f);
        WaitUntilPlayerEntersTrigger(TriggerMonitor);

        Interpolator("StaticPunch");

        WaitRealtime(0.25f);

        ExecuteFunction(hackerFlow.OnSecurityCameraStart);

        Interpolator("PersistentPulsowanie");

        Activate(SecurityCamera);

        ExecuteFunction(() =>
        {
            // The security camera overrides the player camera and the 2D crosshair is hidden. The
            // step after the camera phase undoes both.
            CameraManager.Instance.SetCamera(SecurityCamera.GetComponent<Camera>(), forceOverride: true);
            CameraManager.Instance.PrepareFakePlayersCamera();
            Crosshair2D.Instance.SetEnabled(false);
        });


        // This is declared outside the phase so that OnStart can create the checker and
        // EndCondition can read it. EndCondition relies on OnStart having run first, since the
        // variable starts as null.
        LevelTimelineTriggerChecker triggerChecker = null;
        LevelTimeline.LevelPhase securityCamPhase = NewPhase();
        securityCamPhase
            .Name("UpdatingCam")
            .SetDuration(3.6f)
            .OnStart(() =>
            {
                triggerChecker = TriggerSecurityCamOff.AddComponent<LevelTimelineTriggerChecker>();
                triggerChecker.WatchedTag = "Player";
            })
            .EndCondition(() =>
            {
                // The phase ends on the first of three conditions: the player enters
                // TriggerSecurityCamOff, the 3.6 duration elapses, or the camera update returns
                // Success. Because || short-circuits, UpdateSecurityCamera(5f) is called on a
                // check only while the first two are false.
                return triggerChecker.ObjectHasEntered ||
                       securityCamPhase.GetProgress() >= 1f ||
                       SecurityCameraTransformer.UpdateSecurityCamera(5f) == Status.Success;
            });

        Interpolator("StaticPunch");
        Deactivate(SecurityCamera);

        ExecuteFunction(() =>
        {
            CameraManager.Instance.ReturnToStandardCamera();
            Crosshair2D.Instance.SetEnabled(true);
        });

        ExecuteFunction(() =>
        {
            // The pulse effect that started before the camera phase is both stopped and reset
            // before the hacker flow is told the camera view has ended.
            CameraEffectsManager.Instance["PersistentPulsowanie"].Stop();
            CameraEffectsManager.Instance["PersistentPulsowanie"].Reset();
            hackerFlow.OnSecurityCameraEnd();
        });

        WaitUntilPlayerEntersTrigger(TriggerPersistentStatic);

        Interpolator("PersistentStatic");

        WaitUntilPlayerEntersTrigger(TriggerIntensifyLight);
        ExecuteFunction(() => { HackerDirectionalLight.intensity = 15; });
        WaitUntilPlayerEntersTrigger(TriggerPokojHackera);

        Activate(PlaneSamolotHacker);
        Activate(NoEscapeCube);

        ExecuteFunction(hackerFlow.OnDisconnectYourself);
        Interpolator("StaticPunch");

        WaitRealtime(0.3f);

        DisplayText("LevelTest77_HackerRoomFlowControlVariantH4x0rR00m.03.DISCONNECT".T());
        WaitRealtime(0.1f);

        // The messages loop only between this step and the one after the stun phase, which turns
        // them off.
        ExecuteFunction(() => { hackerFlow.LoopDisconnectMessages(true); });

        NewPhase().EndCondition(() => { return HackerEnemyBody.HasEverBeenStunned; });

        ExecuteFunction(() => { hackerFlow.LoopDisconnectMessages(false); });

        BlockPlayerActions();
        ExecuteFunction(hackerFlow.OnHittingYourself);

        Interpolator("PlayerDeathBetaEnding");

        ExecuteFunction(() =>
        {
            flow.TurnCrosshairOff();
            Crosshair2D.Instance.DisableHard();
        });

        // Together these two waits give 9 seconds of real time before the fade is stopped and
        // reset.
        WaitRealtime(2.0f);
        WaitRealtime(7.0f);

        StopAndResetInterpolator("FadeToBlack");

        ExecuteFunction(() =>
        {
            flow.LoadNextLevelWithTunnelsWithoutScramble();
        });
    }
}
