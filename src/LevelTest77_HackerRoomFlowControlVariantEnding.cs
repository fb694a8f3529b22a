/*
 * Scripts the final hacker-room ending as a sequence of steps and phases set up in Start. The
 * player is teleported in with the hacker lights on and given a pistol, and custom checks gate
 * both shooting and throwing. A phase then waits until the weapon reports it is not ready. Once
 * the enemy count including spawners reaches zero, the audio and camera effects switch over, the
 * mind-blown app runs, the time scale is forced and all weapon use is refused. After the ending
 * click-through and a fade, the story is saved as finished and the credits level is launched.
 */
using UnityEngine;

using Utilities;
using Utilities.CameraEffects;
using Assets.Scripts;



using PlayMode = Utilities.CameraEffects.PlayMode;


public class LevelTest77_HackerRoomFlowControlVariantEnding : LevelTimeline
{
    public Transform teleportToHackerEnd;
    public GameObject directionalLightsHacker;
    public GameObject directionalLightsDog;
    public Light directionalLightHackerLight;

    public GameObject HackerTextTriggers, HackerEndTexts;

    public GameObject JakisTrigger, TeleportTrigger1, TeleportTrigger2, TeleportTrigger3;
    public GameObject PokojHakera, PistolGun, TeleportTo1, TeleportTo2, TeleportTo3, PlaneSamolot, NoEscapeHacker;
    AudioSource disconnectLoop;
    AudioFadeIn fadeofdisconnectLoop;
    public AudioSource HackerSound;
    public MonitorScreenDistributorSwitcher MonitorSwitcher;
    public LayerMask EnemyVisibilityLayerMask;
    public PejAiBody HackerEnemyBody;
    public Transform lookAtHackerEnd;
    HackerFlowControl hackerflow;

    void Start()
    {
        Init();

        hackerflow = this.gameObject.GetComponent<HackerFlowControl>();

        flow.SetSuperHotOverridePhrases("LevelTest77_HackerRoomFlowControlVariantEnding.01.V_HAND_V_OVER_V_CONTROL".T(), 10);

        WaitForLevelLoad();

        Activate(directionalLightsHacker);
        Deactivate(directionalLightsDog);
        TeleportPlayer(teleportToHackerEnd.gameObject);
        ExecuteFunction(() =>
        {
            var hackerAnimator = HackerEnemyBody.GetComponent<Animator>();
            hackerAnimator.SetLayerWeight(7, 1);

            hackerAnimator.SetFloat("LookAtX", 0.0f);
            hackerAnimator.SetFloat("LookAtY", 0.0f);

        });
        ExecuteFunction(() =>
        {
            MonitorSwitcher.SwitchDistributor("CameraFeed", 0, false);
            HackerSound.clip = AudioManager.AudioClips["HackerEndingLoop"];
        });

        Deactivate(HackerTextTriggers);
        MakePlayerLookAt(lookAtHackerEnd.gameObject);
        ExecuteFunction(() => { CommentaryManager.Instance.enabled = false; });
        ExecuteFunction(() =>
        {
            flow.GiveWeaponToPlayer(PistolGun);
            // The throw check never allows a throw. While any enemy, spawners included, remains,
            // it flashes a quick prompt with duration argument 0.4 instead.
            HandManager.THIS.AdditionalThrowingCheck = () =>
            {
                if (BriraroAiManager.CURRENT.GetEnemyCountWithSpawners() != 0)
                    TextManager.DisplayQuick("LevelTest77_HackerRoomFlowControlVariantEnding.01.KEEP_IT".T(), 0.4f);
                return false;
            };

            // A shot is allowed only when the crosshair ray hits an Enemies-layer collider whose
            // body part has PartId 0. A hit on any other enemy collider shows the head prompt with
            // argument 1. A miss or a non-enemy hit shows a prompt with argument 0.4. Both prompts
            // appear only while enemies remain.
            HandManager.THIS.weapon.AdditionalShootingCheck =
            () =>
            {
                // A ray that hits nothing leaves hit.collider null, which is treated like a
                // non-enemy target.
                Physics.Raycast(CameraManager.Instance.GetCrosshairRay(), out RaycastHit hit, float.MaxValue, EnemyVisibilityLayerMask, QueryTriggerInteraction.Ignore);

                if (hit.collider != null && hit.collider.gameObject.layer == LayerMask.NameToLayer("Enemies"))
                {
                    // The null test comes first so that the PartId lookup never runs on an enemy
                    // collider that has no BriraroAiBodyPart.
                    if (hit.collider.GetComponent<BriraroAiBodyPart>() != null &&
                        hit.collider.GetComponent<BriraroAiBodyPart>().BodyPartMeshCutter.PartId == 0)
                        return true;

                    if (BriraroAiManager.CURRENT.GetEnemyCountWithSpawners() != 0)
                        TextManager.DisplayQuick("LevelTest77_HackerRoomFlowControlVariantEnding.02.AIM_FOR_THE_HEAD".T(), 1);
                }
                else
                {
                    if (BriraroAiManager.CURRENT.GetEnemyCountWithSpawners() != 0)
                        TextManager.DisplayQuick("LevelTest77_HackerRoomFlowControlVariantEnding.03.NO".T(), 0.4f);
                }

                return false;
            };
        });

        Timeshift(0.3f, 1);
        WaitRealtime(0.3f);
        StandardFadeIn(1f);
        WaitRealtime(0.75f + 0.1f);
        DisplayText("LevelTest77_HackerRoomFlowControlVariantEnding.04.SET_YOURSELF_FREE".T(), 1.75f + 0.01f, false);

        Activate(NoEscapeHacker);
        Activate(PlaneSamolot);

        ExecuteFunction(() => { directionalLightHackerLight.intensity = 15; });
        ExecuteFunction(hackerflow.OnDisconnectYourself);

        // This phase ends as soon as the weapon reports it is not ready. The steps after it wait
        // on that.
        NewPhase().EndCondition(() => { return !HandManager.THIS.weapon.isWeaponReady(); });

        Timeshift(0.3f, 0.25f);

        // This blocks until the enemy count including spawners drops below 1, that is, to zero.
        EnemyCountBelowWithSpawners(1);

        ExecuteFunction(() => { flow.TurnCrosshairOff(); });

        WaitRealtime(0.5f);

        ExecuteFunction(() => { AudioManager.Instance.AudioFadeOutBGFader(); });
        
        ExecuteFunction(() =>
        {
            CameraEffectsManager.Instance["PersistentPulsowanie"].Reset();
        });

        ExecuteFunction(() =>
        {
            CameraEffectsManager.Instance["HotswitchRealtime"].Play(PlayMode.Reversed);
        });

        ExecuteFunction(() =>
        {
            AudioManager.Instance.PlayClip(AudioManager.AudioClips["HackerAfterKillApp"], null, 0.4f, AudioManager.Instance.mixerInterfaceSFX, 128, false, false);
            AudioManager.Instance.AudioFadeOutSubmasterChannel();
        });

        RunSHApp("APPmindcopyMindBlown", true);

        ExecuteFunction(() =>
        {
            disconnectLoop = AudioManager.Instance.PlayClip(AudioManager.AudioClips["DisconnectLooping"], null, 0.0f, AudioManager.Instance.mixerInterfaceSFX, 128, true, true);

            // The loop clip starts at volume 0. The AudioFadeIn added to its own object is set to
            // desiredVolume 0.5 and fadeinTime 5.
            disconnectLoop.gameObject.AddComponent<AudioFadeIn>();
            fadeofdisconnectLoop = disconnectLoop.gameObject.GetComponent<AudioFadeIn>();
            fadeofdisconnectLoop.desiredVolume = 0.5f;
            fadeofdisconnectLoop.fadeinTime = 5f;
        });

        ExecuteFunction(() => { CameraEffectsManager.Instance["HotswitchRealtime"].Play(); });
        WaitRealtime(0.1f);
        ExecuteFunction(() => { flow.TurnCrosshairOff(); });

        ExecuteFunction(() => { TimeControl.forcedTimeScale = -1.0f; });
        ExecuteFunction(() => { MonitorSwitcher.SwitchDistributor("GuruMeditation", 4.0f, true); });
        Wait(0.5f);

        WaitRealtime(1);

        ExecuteFunction(() => { flow.ThrowWeaponOnLevelEnding = false; });

        // Both checks are replaced here by versions that return false unconditionally, so the
        // gated shooting and throwing rules set earlier stop applying.
        ExecuteFunction(() =>
        {
            HandManager.THIS.AdditionalThrowingCheck = () =>
            {
                return false;
            };

            HandManager.THIS.weapon.AdditionalShootingCheck =
            () =>
            {
                return false;
            };
        });


        Interpolator("PlayerDeathGameEnding");

        ExecuteFunction(() =>
        {
            AudioManager.Instance.FindObjectAndFade("audio: CyberDevil", 2f, 0f);
            AudioManager.Instance.FindObjectAndFade("audio: DisconnectLooping", 10.0f, 0f);
        });

        // This step's result comes from the click-through with randomEnterCount 6, and the fade to
        // black is queued after it.
        ImplementedAction(() =>
        {
            return flow.SuperHotSuperHotEndingClickThrough(randomEnterCount: 6);
        });

        Interpolator("FadeToBlack");
        WaitRealtime(1f);

        ExecuteFunction(() =>
        {
            // storyFinished is written before the credits level info is fetched. That info has
            // interapp set to INTERnone before the level is launched through SHGUI.
            SaveManager.Instance.SetValue("storyFinished", true);

            var levelInfo = LevelSetup.GetLevelInfoBySceneFileName("_SEGWAYSTUBCredits");
            levelInfo.interapp = "INTERnone";

            AudioManager.Instance.AudioFadeIntBGFader();
            AudioManager.Instance.AudioFadeInSubmasterChannel();

            SHGUI.current.LaunchLevelViaApp(levelInfo, 1f);
        });

    }
}
