using System;
using Assets.Scripts.Utilities;
using UnityEngine;
using Utilities.CameraEffects;
using Utilities.Replays;

/// <summary>
/// The level-flow API that sits beside each level timeline (`flow`) and that other parts reach
/// through Instance: loading and ending the level, enemies, the player, time, camera fades, texts
/// and SHGUI apps, audio. The steps that take time return a Status: the timeline polls them each
/// frame until Success.
/// </summary>
public class LevelFlowControl : MonoBehaviour
{
    public static LevelFlowControl Instance;

    public bool levelLoadedFadeInNow;
    // Set by a LevelEnderTrigger when the player reaches the end of the level.
    public bool ENDINGTRIGGER;
    public bool EndWithReplay = true;
    public bool ThrowWeaponOnLevelEnding = true;
    public AppHotswitch OverlayApp;

    string superHotPhrases;
    int superHotRepeats = 3;
    bool levelEnded, nextLevelLaunched, endingShown, segwayShown, stayStarted;
    int clicksLeft = -1;
    float stayTimer;
    SHGUIview waitedApp, lastApp;
    AppTunnelsServer serverApp;

    void Awake()
    {
        Instance = this;
    }

    // Load and end

    public Status IsLevelLoaded()
    {
        return LevelSetup.Instance != null && LevelSetup.Instance.ScriptsLoaded ? Status.Success : Status.Running;
    }

    public Status LoadNextLevel()
    {
        return LaunchNextLevel(() => SHGUI.current.AddViewOnTop(new APPnextlevel()));
    }

    public Status LoadNextLevelInstant()
    {
        return LaunchNextLevel(() => SHGUI.current.AddViewOnTop(new APPnextlevel().SetInstant()));
    }

    public Status LoadNextLevelWithTunnels()
    {
        return LaunchNextLevel(() =>
        {
            StartScramble(true);
            LaunchTunnelsToNextLevel();
        });
    }

    public Status LoadNextLevelWithTunnelsWithoutScramble()
    {
        return LaunchNextLevel(LaunchTunnelsToNextLevel);
    }

    void LaunchTunnelsToNextLevel()
    {
        LevelInfo next = LevelSetup.GetNextLevelInfo();
        SHGUI.current.LaunchLevelAppTunnels(next.SceneFileName + next.GetAdditionalObjectOnLevel(), false);
    }

    // The level is won and its launcher put up once, however often the step is polled.
    Status LaunchNextLevel(Action launch)
    {
        if (!nextLevelLaunched)
        {
            nextLevelLaunched = true;
            WinLevel();
            LevelSetup.UnlockNextLevel();
            launch();
        }
        return Status.Success;
    }

    void WinLevel()
    {
        if (levelEnded) return;
        levelEnded = true;
        if (PlayerActions.CURRENT != null) PlayerActions.CURRENT.state = PlayerState.LevelWin;
        // Under a challenge the level keeps its best game time for it, which the challenge's progress counts.
        ChallengeInfo challenge = GameplayModifiers.CurrentChallenge;
        if (challenge != null && LevelSetup.CurrentLevelInfo != null)
        {
            LevelInfo.TimeInfo times = LevelSetup.CurrentLevelInfo.LoadLevelTime();
            if (!times.challengesTime.TryGetValue(challenge.ID, out float best) || Time.timeSinceLevelLoad < best) times.challengesTime[challenge.ID] = Time.timeSinceLevelLoad;
            LevelSetup.CurrentLevelInfo.SaveLevelTime();
        }
        if (EndWithReplay) StopCapturingReplay(false, LevelSetup.CurrentGameKills);
    }

    public Status LaunchTowerServerHotswitch(string firstPopup, string secondPopup, string tunnelFileName, bool isFinal, float tunnelsLength, float copyProgress, bool isFirst)
    {
        if (serverApp == null)
        {
            serverApp = new AppTunnelsServer
            {
                FirstPopupContent = firstPopup,
                SecondPopupContent = secondPopup,
                TunnelFileName = tunnelFileName,
                TunnelsLength = tunnelsLength,
                MaxBrainCopyProgress = copyProgress,
                IsFirst = isFirst,
                IsEntrySuccessful = isFinal
            };
            serverApp.InitTimeline(true);
        }
        if (LaunchSHGUIApp(serverApp) == Status.Running) return Status.Running;
        serverApp = null;
        return Status.Success;
    }

    // Waits until no enemy is left (spawners included) or the player reaches the ending trigger; then the level counts as
    // won, unless the player is already dying: then his death ends it (the restart).
    public Status KillemAllWaiter()
    {
        if (!ENDINGTRIGGER && GetCurrentEnemyCountWithSpawners() > 0 || PlayerActions.CURRENT != null && PlayerActions.CURRENT.IsDead()) return Status.Running;
        WinLevel();
        return Status.Success;
    }

    public Status KillemAllEnding()
    {
        return !endingShown && KillemAllWaiter() == Status.Running ? Status.Running : SuperHotSuperHotEnding(); // once won, enemies that come after hold no longer
    }

    // The SUPERHOT words (or the override phrases) shown in turn, then the replay and the next level.
    public Status SuperHotSuperHotEnding()
    {
        if (!endingShown)
        {
            endingShown = true;
            WinLevel();
            DisplaySuperHot();
        }
        return TextManager.THIS.IsClean() || SHReplays.SHReplaysManager.Instance.Playback ? ReplayThenNextLevel() : Status.Running;
    }

    // With EndWithReplay the level's replay plays first; the next level waits for the continue key, taken only when
    // the replay player allows it (not while its editor or a capture runs).
    Status ReplayThenNextLevel()
    {
        if (!EndWithReplay || nextLevelLaunched) return LoadNextLevel();
        if (!SHReplays.SHReplaysManager.Instance.Playback) PlaybackMostRecentReplayForCurrentLevel();
        else if (ClickToContinue() == Status.Success && (BralarixPlayer.Current == null || BralarixPlayer.Current.AllowNextLevel())) return LoadNextLevel();
        return Status.Running;
    }

    // As above, one round of words per click, randomEnterCount clicks in all.
    public Status SuperHotSuperHotEndingClickThrough(int randomEnterCount)
    {
        if (clicksLeft < 0)
        {
            WinLevel();
            clicksLeft = randomEnterCount;
            DisplaySuperHot();
        }
        if (clicksLeft > 0 && ClickToContinue() == Status.Success && --clicksLeft > 0)
        {
            TextManager.THIS.Clear();
            DisplaySuperHot();
        }
        return clicksLeft == 0 ? ReplayThenNextLevel() : Status.Running;
    }

    void DisplaySuperHot()
    {
        for (int i = 0; i < superHotRepeats; i++)
        {
            if (superHotPhrases != null) TextManager.DisplayQuick(superHotPhrases, 0.4f);
            else TextManager.DisplaySUPERHOTBatch(0.4f);
        }
    }

    public void SetSuperHotOverridePhrases(string phrases, int repeats)
    {
        superHotPhrases = phrases;
        superHotRepeats = repeats;
    }

    public void StartGallaRixGallaRixAnimation()
    {
        DisplaySuperHot();
    }

    // The replay recorder's frames go to ffmpeg until the capture is stopped.
    public static void StartCapturingReplay()
    {
        ReplayManager.Instance.StartNewCapture();
    }

    // A capture forced to end, or of a level with kills to show, is kept with its .replayspec; any other is dropped.
    public static void StopCapturingReplay(bool forceEnd, int kills)
    {
        if (!forceEnd && kills <= 0) ReplayManager.Instance.EndCapture(null);
        else ReplayManager.Instance.EndCapture(new ReplayManager.EncodedReplaySpec { Score = kills, Duration = SHReplays.SHReplaysManager.Instance.ReplayTotalTime });
    }

    // The level's own recording played back from its start by the replay player, whose editor opens on its key (the
    // endless summary shows it behind).
    public void PlaybackMostRecentReplayForCurrentLevel()
    {
        SHReplays.SHReplaysManager.Instance.StopRecording(true);
        if (BralarixPlayer.Current != null) BralarixPlayer.Current.StartPlayback();
        else SHReplays.SHReplaysManager.Instance.StartPlayback();
    }

    public void EndPlayingReplay()
    {
        EndWithReplay = false;
        SHReplays.SHReplaysManager.Instance.StopRecording(true);
    }

    public void SetWinOnDeath()
    {
        PlayerActions.CURRENT.WinOnDeath = true;
    }

    public void SetGlobalIsDisconnect(bool value)
    {
        GlobalShaderValueControl.Instance.GlobalIsDisconnect = value;
    }

    public int GetPlaycountOnCurrentLevel()
    {
        return LevelSetup.CurrentLevelPlayCount;
    }

    // Enemies

    public int GetCurrentEnemyCount()
    {
        return BriraroAiManager.CURRENT != null ? BriraroAiManager.CURRENT.GetCurrentEnemyCount() : 0;
    }

    public int GetCurrentEnemyCountWithSpawners()
    {
        return BriraroAiManager.CURRENT != null ? BriraroAiManager.CURRENT.GetEnemyCountWithSpawners() : 0;
    }

    // Enemies wait in the scene as inactive objects (or spawner groups); switching one on spawns it.
    public void SpawnEnemy(GameObject enemy)
    {
        Activate(enemy);
        // Its factories are queued with the manager at once, so the enemies count before they appear.
        if (enemy != null) foreach (BriraroAiFactory factory in enemy.GetComponentsInChildren<BriraroAiFactory>()) { factory.SpawnImmediately = false; factory.Spawn(); }
    }

    public void Activate(GameObject g)
    {
        if (g != null) g.SetActive(true);
    }

    public void ActivateMoveScript(GameObject g)
    {
        foreach (ObjectTransformer transformer in g.GetComponentsInChildren<ObjectTransformer>()) transformer.Play();
    }

    public Status EnemiesDisappearEffect()
    {
        if (BriraroAiManager.CURRENT != null) BriraroAiManager.CURRENT.CleanupAllEnemies();
        CameraEffectsManager.Instance["StaticPunch"].Play();
        return Status.Success;
    }

    public void DestroyAllPickups()
    {
        foreach (GunPickup pickup in FindObjectsOfType<GunPickup>()) Destroy(pickup.gameObject);
    }

    // Player

    public void BlockPlayerLooking(bool blocked)
    {
        CameraLook.locked = blocked;
    }

    public void BlockPlayerWalking(bool block)
    {
        if (PlayerController.Instance != null) PlayerController.Instance.PlayerControlled = !block; // the walking keys stop; an auto-walk's offset still moves him
    }

    public void BlockPlayerActions(bool block)
    {
        if (PlayerActions.CURRENT != null) PlayerActions.CURRENT.BlockPlayerActions = block;
    }

    public void BlockPlayerAttack()
    {
        PlayerActions.CURRENT.CanPlayerAttack = false;
    }

    public void PlayerAttack()
    {
        PlayerActions.CURRENT.ForceAttack();
    }

    // From the current rotation the head turns to the target over speed seconds; otherwise it snaps.
    public void LockPlayerLookAt(Transform target, bool fromCurrentRotation, float speed = 1f)
    {
        if (fromCurrentRotation) PlayerActions.CURRENT.LockLookAtTweened(target, speed);
        else PlayerActions.CURRENT.LockLookAt(target);
    }

    public void LockPlayerLookAt(Vector3 position, bool fromCurrentRotation, float speed = 1f)
    {
        PlayerActions.CURRENT.LockLookAtPosition(position);
    }

    public void ReleasePlayerLookAt()
    {
        if (PlayerActions.CURRENT != null) PlayerActions.CURRENT.ReleaseLookAt();
    }

    public void LockPlayerMovementTowardPoint(Transform point)
    {
        BlockPlayerWalking(true);
        PlayerActions.Teleport(point.position, point.position + point.forward);
    }

    public void ReleasePlayerMovementTowardsPoint()
    {
        BlockPlayerWalking(false);
    }

    public void TeleportPlayer(Transform target)
    {
        PlayerActions.InstantTeleport(target);
    }

    public void MakePlayerLookAt(Transform target)
    {
        Transform player = PlayerActions.CURRENT.transform;
        PlayerActions.InstantTeleport(player.position, Quaternion.LookRotation(target.position - player.position));
    }

    public void SetMaximumVerticalAngleOfPlayersHead(float angle)
    {
        CameraLook.instance.maximumY = angle;
        CameraLook.instance.minimumY = -angle;
    }

    public void GiveWeaponToPlayer(GameObject weaponPrefab)
    {
        GameObject player = GameObject.FindWithTag("Player");
        GameObject weapon = Instantiate(weaponPrefab, player.transform.position, player.transform.rotation);
        weapon.SetActive(true);
        weapon.GetComponent<GunPickup>().Pickup();
    }

    public void GiveSimpleMeleeWeaponToPlayer(GunPickup weaponPrefab)
    {
        GiveWeaponToPlayer(weaponPrefab.gameObject);
    }

    public void GiveThrowableItemToPlayer(GunPickup item)
    {
        GiveWeaponToPlayer(item.gameObject);
    }

    public void IncreaseAmmoCountInAllPistols()
    {
        foreach (GunPickup pickup in FindObjectsOfType<GunPickup>()) pickup.SetAmmoCount(pickup.ammoCount + 1);
    }

    public bool IsPlayerReallyDead()
    {
        return PlayerActions.CURRENT != null && PlayerActions.CURRENT.IsReallyDead();
    }

    // Holds for timeout real seconds; a player who moves meanwhile is punched and the count starts over.
    public Status StayAWhileAndListen(float timeout, bool withText)
    {
        if (!stayStarted)
        {
            stayStarted = true;
            stayTimer = 0f;
            if (withText) TextManager.DisplayQuick(LocalizationAccessHelperExtensions.T("LevelTimeline.03.WAIT_FOR_THE_SIGNAL"));
        }
        stayTimer += Time.unscaledDeltaTime;
        if (PlayerActions.CURRENT != null && PlayerActions.CURRENT.HasPlayerMoved())
        {
            CameraEffectsManager.Instance["StaticPunch"].Play();
            stayTimer = 0f;
        }
        if (stayTimer < timeout) return Status.Running;
        stayStarted = false;
        return Status.Success;
    }

    public void TurnCrosshairOff()
    {
        Crosshair2D.Instance.SetEnabled(false);
    }

    public void SetHotswitchReady(bool value, float delay = 1f)
    {
        DelayedInvokeMarshal.Instance.Enqueue(() => SaveManager.Instance.SetValue(SaveManager.HotswitchReady, value), delay, true);
    }

    // Time

    public void Timeshift(float duration, float amount)
    {
        TimeControl.GetNewSimplifiedTimeShifter(duration, amount);
    }

    public void SetMaxTimescale(float value)
    {
        TimeControl.Instance.maxTimescale = value;
    }

    public void SetMinTimescale(float value)
    {
        TimeControl.Instance.minTimescale = value;
    }

    // Camera

    // The scramble overlay that covers the level at load empties (or fills, for a fade out) over the hotswitch time;
    // the fade-in hands the player the controls and starts the level's replay recording.
    void StartScramble(bool filling, float fill = 1f)
    {
        if (!filling && PlayerController.Instance != null) PlayerController.Instance.PlayerControlled = true;
        if (!filling) SHReplays.SHReplaysManager.Instance.StartRecording();
        OverlayApp = SHGUI.current.LaunchAppByName("AppHotswitch") as AppHotswitch;
        OverlayApp.IsFilling = filling;
        if (!filling) OverlayApp.Scramble.Fill = fill;
    }

    public void StandarizedFadeIn(float initialScrambleFill = 1f, float speed = 1f)
    {
        levelLoadedFadeInNow = true;
        CameraEffectsManager.Instance["HotswitchRealtime"].Reset();
        StartScramble(false, initialScrambleFill);
        OverlayApp.Speed = speed;
    }

    // The scramble empties while game time stands still until the level's time control takes over.
    public void FadeInWithoutHotswitch()
    {
        StartScramble(false);
        Time.timeScale = 0f;
        levelLoadedFadeInNow = true;
    }

    public void ExternalCameraFadeIn(float time)
    {
        CameraManager.Instance.FadeIn(time);
    }

    public void ReplaceStandardCamera(Camera camera)
    {
        CameraManager.Instance.ReplaceStandardCamera(camera);
    }

    public void ReturnToStandardCamera()
    {
        CameraManager.Instance.ReturnToStandardCamera();
    }

    // Texts and SHGUI

    public void DisplayOverlayText(string text, float delay = 0.4f, bool silent = false)
    {
        if (!IsPlayerReallyDead()) DisplayOverlayTextIgnorePlayersDeath(text, delay, silent);
    }

    public void DisplayOverlayTextIgnorePlayersDeath(string text, float delay = 0.4f, bool silent = false)
    {
        TextManager.DisplayQuick(text.Split('|'), silent, delay);
    }

    public Status IntroTextSegway(string content)
    {
        return ShowWordsAndWait(content, 0.6f);
    }

    public Status TextSegway(string content)
    {
        return ShowWordsAndWait(content, OverlayWord.DefaultDuration);
    }

    Status ShowWordsAndWait(string content, float duration)
    {
        if (!segwayShown)
        {
            segwayShown = true;
            TextManager.DisplayQuick(content, duration);
        }
        if (!TextManager.THIS.IsClean()) return Status.Running;
        segwayShown = false;
        return Status.Success;
    }

    public Status ClickThroughTextSegway(string content)
    {
        if (!segwayShown)
        {
            segwayShown = true;
            TextManager.DisplayStatic(content, false);
        }
        if (ClickToContinue() != Status.Success) return Status.Running;
        segwayShown = false;
        TextManager.ClearStatic();
        return Status.Success;
    }

    public Status PlainTextIntro(SHGUIview intro, bool withScrambleOut, bool instantKill)
    {
        if (LaunchSHGUIApp(intro) == Status.Running) return Status.Running;
        if (instantKill) intro.KillInstant();
        if (withScrambleOut) StandarizedFadeIn();
        else PlayerController.Instance.PlayerControlled = true; // no fade-in to hand the player the controls: the intro's end does
        return Status.Success;
    }

    public Status ClickToContinue()
    {
        return Input.GetMouseButtonDown(0) || Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.Space) ? Status.Success : Status.Running;
    }

    public Status LaunchSHGUIApp(string appName, bool overlay = true)
    {
        Type type = Type.GetType(appName);
        if (type == null) return Status.Failure;
        if (waitedApp == null || waitedApp.GetType() != type) return LaunchSHGUIApp((SHGUIview)Activator.CreateInstance(type), overlay);
        return LaunchSHGUIApp(waitedApp, overlay);
    }

    // Puts the app on top on the first poll (killing the app launched before it when asked), then, when waiting,
    // stays Running until the app has left the screen.
    public Status LaunchSHGUIApp(SHGUIview app, bool overlay = true, bool blockPlayerActions = true, bool wait = true, bool kill = false)
    {
        if (waitedApp != null && waitedApp.GetType() == app.GetType()) app = waitedApp; // a caller that builds its app anew on each poll waits on the first
        if (waitedApp != app)
        {
            if (kill && lastApp != null) lastApp.Kill();
            waitedApp = lastApp = app;
            PrepareForRunningSHApp(blockPlayerActions, !overlay);
            SHGUI.current.AddViewOnTop(app);
        }
        if (wait && SHGUI.current.views.Contains(app) && !app.remove) return Status.Running;
        waitedApp = null;
        if (wait) ExitFromSHApp(blockPlayerActions);
        return Status.Success;
    }

    public void PrepareForRunningSHApp(bool blockActions, bool blockLooking)
    {
        if (blockActions) BlockPlayerActions(true);
        if (blockLooking) BlockPlayerLooking(true);
    }

    public void ExitFromSHApp(bool unblock)
    {
        if (!unblock) return;
        BlockPlayerActions(false);
        BlockPlayerLooking(false);
    }

    public void RequestTutorialMessage(string message, string requirement, float timeout, params string[] variables)
    {
        TutorialManager.CURRENT.RequestTutorialMessage(message, requirement, timeout, 0f, variables);
    }

    public void RequestTutorialMessageLongDelay(string message, string requirement, float timeout, params string[] variables)
    {
        TutorialManager.CURRENT.RequestTutorialMessage(message, requirement, timeout, 3f, variables);
    }

    // A hint the player has not acted on within some seconds is taken as learned, so it leaves the screen.
    public void WaitForPlayerKnowledgeSomeSeconds(string knowledge)
    {
        DelayedInvokeMarshal.Instance.Enqueue(() => TutorialManager.CURRENT.SetPlayerKnowledge(knowledge), 8f, true);
    }

    public void HighlightWordSound()
    {
        PlayAudioInHead(AudioManager.AudioClips["HighlightWord"], 1f);
    }

    // Audio

    public void AudioFadeInSubmasterChannel(float time)
    {
        AudioManager.Instance.AudioFadeInSubmasterChannel();
    }

    public void AudioFadeOutSubmasterChannel(float time)
    {
        AudioManager.Instance.AudioFadeOutSubmasterChannel();
    }

    public AudioSource PlayAudioInHead(AudioClip clip, float volume)
    {
        return AudioManager.Instance.PlayClip(clip, null, volume, AudioManager.Instance.mixerInterfaceSFX);
    }

    public AudioSource PlayAudioClip(AudioClip clip, Vector3? position, UnityEngine.Audio.AudioMixerGroup mixer)
    {
        return AudioManager.Instance.PlayClip(clip, position, 1f, mixer);
    }

    public void PlayAudioOnScene(string name, float time, float volume)
    {
        AudioManager.Instance.FindObjectAndFade(name, time, volume, false);
    }

    public void FadeOutAudioAndDestroy(string name, float time)
    {
        AudioManager.Instance.FindObjectAndFade(name, time, 0f, true, true);
    }

    public void FadeOutAudioAndLeave(string name, float time)
    {
        AudioManager.Instance.FindObjectAndFade(name, time, 0f);
    }

    public AudioSource PlayDisconnectingSound(int variant = 0)
    {
        return AudioManager.Instance.PlayClip(AudioManager.AudioClips["Disconnecting" + variant], null, 1f, AudioManager.Instance.mixerInterfaceSFX, 128, true);
    }
}
