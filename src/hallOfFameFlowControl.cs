/*
 * Scripts the hall-of-fame level as steps and phases set up in Start. Enemies from the
 * firstEnemies factories are collected through their OnSpawn events and made offensive when the
 * player reaches Enemies_Trigger. On a first play without a challenge, a temp-view app is shown
 * before that point. After the fights, hallOfFame is saved and renderers with certain materials
 * are switched to Concrete. A disconnect sequence then runs: a looping sound, the location app
 * from GetLocationView, a run of screenshots, the game view and a static fade before the next
 * level loads. The disconnectLoop field is set by one step and faded or destroyed by later ones.
 */
using System;
using Assets.Scripts;
using System.Collections.Generic;
using UnityEngine;
using Utilities;
using Utilities.CameraEffects;

using PlayMode = Utilities.CameraEffects.PlayMode;

public class hallOfFameFlowControl : LevelTimeline
{
    private AudioManager Audio { get { return AudioManager.Instance; } }

    public GameObject SecondEnemiesToSpawn, LastEnemyToSpawn, BlockRestart, Pb_Trigger, Enemies_Trigger;

    private List<BriraroAiController> firstEnemiesSpawned = new List<BriraroAiController>();

    public Texture HallImage, HallImage2, HallImage3;
    public Material Concrete;

    AudioSource disconnectLoop;
    AudioFadeIn fadeofdisconnectLoop;
    public List<BriraroAiFactory> firstEnemies;

    /// <summary>
    /// The subscription happens in Awake, before Start sets up the steps, so any enemy reported
    /// through OnSpawn is recorded in firstEnemiesSpawned.
    /// </summary>
    void Awake()
    {
        foreach (var e in firstEnemies)
            e.OnSpawn += InitEnemy;
    }

    void InitEnemy(GameObject enemyObj)
    {
        firstEnemiesSpawned.Add(enemyObj.GetComponent<BriraroAiController>());
    }

    void Start()
    {
        Init();

        WaitForLevelLoad();
        StandardFadeIn(speed: 1);

        // The temp-view interlude runs only on the first play of this level and only when no
        // challenge is active.
        if (LevelSetup.CurrentLevelPlayCount == 0 && GameplayModifiers.CurrentChallenge == null)
        {
            WaitUntilPlayerEntersTrigger(Pb_Trigger);

            StaticPunch();

            ExecuteFunction(() => { flow.AudioFadeOutSubmasterChannel(0.5f); });

            WaitRealtime(0.25f);

            // BlackMenuIn plays forward when the app step starts and reversed when it ends, which
            // frames the app.
            ImplementedAction(() =>
            {
                return flow.LaunchSHGUIApp(new SHGUItempview(0.85f).SetCursorDraw(false));
            }).OnStart(() => { CameraEffectsManager.Instance["BlackMenuIn"].Play(PlayMode.Normal); })
              .OnEnd(() => { CameraEffectsManager.Instance["BlackMenuIn"].Play(PlayMode.Reversed); });

            ExecuteFunction(() => { flow.AudioFadeInSubmasterChannel(0.5f); });

            StaticPunch();
        }

        WaitUntilPlayerEntersTrigger(Enemies_Trigger);

        // Only the enemies that InitEnemy has recorded by the time this step runs are switched to
        // the offensive archetype.
        ExecuteFunction(() =>
        {
            foreach (var e in firstEnemiesSpawned)
            {
                e.SetAIArchetype(AIArchetypeSelector.Offensive);
            }
        });


        Wait(1f);
        SpawnEnemy(SecondEnemiesToSpawn);

        Wait(0.1f);
        // This waits until fewer than 2 enemies remain, and only then spawns the last one.
        EnemyCountBelow(2);

        SpawnEnemy(LastEnemyToSpawn);

        KillemAllEnding(true);

        ExecuteFunction(() =>
        {
            SaveManager.Instance.SaveData["hallOfFame"] = true;
        });

        Interpolator("StaticPunch");

        ExecuteFunction(() =>
        {
            // A renderer with at least one material whose name starts with either prefix gets
            // every material slot replaced by Concrete, not just the matching slots.
            // Renderer.materials returns a copy of the array, so the edited array must be assigned
            // back.
            foreach (Renderer r in GameObject.FindObjectsOfType<Renderer>())
            {
                var containsNumat = false;
                for (int m = 0; m < r.materials.Length; m++)
                {
                    Material mat = r.materials[m];
                    if (mat.name.StartsWith("numat white emission power") ||
                        mat.name.StartsWith("numat white POLICE"))
                    {
                        containsNumat = true;
                        break;
                    }
                }

                if (containsNumat)
                {
                    Material[] mats = r.materials;
                    for (int m = 0; m < mats.Length; m++)
                    {
                        mats[m] = Concrete;
                    }
                    r.materials = mats;
                }
            }
        });



        Activate(BlockRestart);
        ExecuteFunction(() =>
        {
            flow.AudioFadeOutSubmasterChannel(0.5f);
            // The loop clip starts at volume 0, with an AudioFadeIn set to desiredVolume 0.5 over
            // fadeinTime 5. Later steps add more fade components to the same object.
            disconnectLoop = AudioManager.Instance.PlayClip(AudioManager.AudioClips["DisconnectLooping"], null, 0.0f, AudioManager.Instance.mixerInterfaceSFX, 128, true, true);
            disconnectLoop.gameObject.AddComponent<AudioFadeIn>();
            fadeofdisconnectLoop = disconnectLoop.gameObject.GetComponent<AudioFadeIn>();
            fadeofdisconnectLoop.desiredVolume = 0.5f;
            fadeofdisconnectLoop.fadeinTime = 5f;
        });
        WaitRealtime(3.5f);
        DisplayText("hallOfFameFlowControl.03.THEY_WEREN_T_THE_ONLY_ONES".T(), 2.0f);


        WaitRealtime(3.5f);

        StaticPunch();

        ExecuteFunction(() => { play(); });


        WaitRealtime(0.2f);


        WaitRealtime(0.25f);

        ExecuteFunction(() =>
        {
            disconnectLoop.gameObject.AddComponent<AudioFadeOut>().fadeoutTime = 0.2f;
        });
        // Show Location app
        RunSHApp(GetLocationView());

        StaticPunch();
        ExecuteFunction(() => { play(); });

        ExecuteFunction(() =>
        {
            disconnectLoop.gameObject.AddComponent<AudioFadeIn>().fadeinTime = 0.5f;
        });
        WaitRealtime(0.2f);

        WaitRealtime(3.5f);


        // This is called while Start runs, not when the step is reached. Its count fixes how many
        // ShowNextScreenshot steps the loop below sets up.
        var numOfScreenshots = PrepareScreenshots("Textures/HackerScreenshots");

        StaticPunch();
        WaitRealtime(0.25f);
        StaticPunch();
        WaitRealtime(0.25f);
        StaticPunch();
        WaitRealtime(0.25f);

        // This stays null until the next step runs, and the step after the loop depends on it
        // having been set there.
        AudioSource screenshotsAudio = null;

        ExecuteFunction(() => {
            disconnectLoop.gameObject.AddComponent<AudioFadeOut>().fadeoutTime = 0.2f;

            screenshotsAudio = Audio.PlayClip(
                AudioManager.AudioClips["ShowHackerScreenshots"], null, 1.0f,
                Audio.mixerInterfaceSFX, 128, true);
        });

        for (int i = 0; i < numOfScreenshots; i++)
        {
            ShowNextScreenshot("", true, speed: 0.025f);
        }

        ExecuteFunction(() => {
            screenshotsAudio.gameObject.AddComponent<AudioFadeOutAndDestroy>();

            Audio.PlayClip(
                    AudioManager.AudioClips["ShowHackerScreenshotsEnd"], null, 1.0f,
                    Audio.mixerInterfaceSFX, 128, true);
        });

        Interpolator("StaticPunch");
        ExecuteFunction(() => { play(); });
        WaitRealtime(0.5f);

        ShowGameView();

        ExecuteFunction(() =>
        {
        });



        ExecuteFunction(() =>
        {
            flow.Activate(BlockRestart);
            disconnectLoop.gameObject.AddComponent<AudioFadeIn>().desiredVolume = 0.1f;
            flow.SetGlobalIsDisconnect(true);
        });

        WaitRealtime(1.5f);

        DisplayText("hallOfFameFlowControl.04.WE_CAN_SEE_YOU".T(), 0.4f);

        WaitRealtime(3.5f);

        ExecuteFunction(() =>
        {
            // Every GunPickup found at the moment this step runs is deactivated.
            foreach (GunPickup n in FindObjectsOfType<GunPickup>())
            {
                n.gameObject.SetActive(false);
            }
        });

        ExecuteFunction(() =>
        {
            disconnectLoop.gameObject.AddComponent<AudioFadeOutAndDestroy>().fadeoutTime = 3.0f;

            flow.PlayDisconnectingSound();
        });

        ExecuteFunction(() =>
        {
            // The time scale is set in its own step before the interpolator plays the effect, so
            // the effect plays at 3.5.
            CameraEffectsManager.Instance["DisconnectStaticFadeToBlack"].TimeScale = 3.5f;
        });
        Interpolator("DisconnectStaticFadeToBlack");

        WaitRealtime(5.5f);

        ExecuteFunction(() =>
        {
            CameraEffectsManager.Instance["DisconnectStaticFadeToBlack"].Stop();
        });

        Interpolator("StaticPunch");
        WaitRealtime(0.2f);

        ExecuteFunction(() =>
        {
        });

        ImplementedAction(() =>
        {
            return flow.LoadNextLevelWithTunnelsWithoutScramble();
        });
    }

    /// <summary>
    /// Plays the glitch clip on the interface SFX mixer each time it is called, alongside the
    /// static punches.
    /// </summary>
    private void play()
    {
        Audio.PlayClip(AudioManager.AudioClips["Sounds/Source/R_Glitch_0"], null, 1.0f,
                                    Audio.mixerInterfaceSFX, 128, true);
    }

    /// <summary>
    /// Builds a self-closing text app in three phases. The first lasts 0.5 and adds the label at 0%
    /// and starts the progress sound at volume 0. The second lasts 2 and updates the percentage,
    /// pitch and volume. The third lasts 0.5 and holds 100%. The later phases use the sound
    /// captured in the first phase's OnStart.
    /// </summary>
    private SHGUIview GetLocationView()
    {
        SHGUIanimationtimeline locationApp =
            new SHGUIanimationtimeline();

        locationApp.KillOnFinish = true;
        AudioSource establishingLocationProgressSound = null;

        string fetchingString = "hallOfFameFlowControl.06.ESTABLISHING_LOCATION".T();

        SHGUItext locationTextView = new SHGUItext(fetchingString + "0% ",
                                                    SHGUI.current.GetCenterX(fetchingString) - 1,
                                                    SHGUI.current.GetCenterY(),
                                                    'w');

        locationApp.NewPhase().EndAfter(0.5f).OnStart(() =>
        {
            locationApp.AddSubView(locationTextView);
            establishingLocationProgressSound = Audio.PlayClip(
                AudioManager.AudioClips["ESTABLISHING_LOCATION"], null, 0f,
                Audio.mixerInterfaceSFX, 128, true, true);
        });

        locationApp.NewPhase().OnUpdate(() =>
        {
            // Progress is scaled to a percent and formatted with "##", which rounds to whole
            // digits and writes nothing for 0; a progress of 0.456 shows 46%. The label is
            // re-centred on every update because its length changes.
            locationTextView.text = fetchingString + (locationApp.GetProgress() * 100).ToString("##") + "%";
            locationTextView.x = SHGUI.current.GetCenterX(locationTextView.text);

            // Pitch and volume rise by only 0.01 per unit of progress: at progress 0.5, pitch is
            // 1.005 and volume is 0.105.
            establishingLocationProgressSound.pitch = locationApp.GetProgress() * 0.01f + 1.0f;
            establishingLocationProgressSound.volume = locationApp.GetProgress() * 0.01f + 0.1f;
        }).OnEnd(() =>
        {
            // The final label is forced to 100% whatever the last progress value was, and the
            // progress sound is stopped here.
            locationTextView.text = fetchingString + (100f).ToString("##") + "%";
            locationTextView.x = SHGUI.current.GetCenterX(locationTextView.text);

            establishingLocationProgressSound.Stop();
        }).EndAfter(2);


        locationApp.NewPhase().OnUpdate(() =>
        {
            locationTextView.text = fetchingString + (100).ToString("##") + "%";
            locationTextView.x = SHGUI.current.GetCenterX(locationTextView.text);
        }).OnEnd(() =>
        {
            locationTextView.text = fetchingString + (100).ToString("##") + "%";
            locationTextView.x = SHGUI.current.GetCenterX(locationTextView.text);
        }).EndAfter(0.5f);

        return locationApp;
    }
}
