/*
 * Two-wave cage fight level script. Awake hooks every second-wave factory so each enemy it spawns
 * is added to secondWaveEnemies. Start lays out LevelTimeline steps: load, fade in, a localized
 * line and a melee tutorial naming the Action key. Once fewer than six enemies remain it waits a
 * second, then runs one action that sets every listed second-wave enemy to Offensive and plays
 * both doors. It then deactivates the NavMeshObstacle, activates Trigger, shows a second line and
 * a throw tutorial, and ends with KillemAllEnding.
 */
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts;

public class CageFightFlowControl : LevelTimeline
{
    public ObjectTransformer MMADoor;
    public ObjectTransformer MMADoor2;
    public GameObject NavMeshObstacle;
    public GameObject Trigger;
    public List<GameObject> firstWaveSpawners;
    public List<BriraroAiFactory> secondWaveSpawners;
    public List<BriraroAiController> secondWaveEnemies;

    /// <summary>
    /// Awake runs before Start, so the spawn handlers are attached before the timeline is laid out.
    /// </summary>
    private void Awake()
    {
        foreach (var factory in secondWaveSpawners)
        {
            factory.OnSpawn += InitEnemy;
        }
    }

    private void Start()
    {
        Init();

        WaitForLevelLoad();

        StandardFadeIn(1f);

        DisplayText(LocalizationAccessHelperExtensions.T("CageFightFlowControl.01.YOU_RE_NEW_YOU_FIGHT"), 0.4f, false);

        var actionKey = SHGame.Instance.ControlsSettings.GetReadableKeyName("Action");
        ExecuteFunction(() => { flow.RequestTutorialMessage("TUTORIAL_MELEE_INPUT", "MELEE", 5f, new string[1] { actionKey }); });

        EnemyCountBelow(6);
        Wait(1);
        ExecuteFunction(() =>
        {
            foreach (var enemy in secondWaveEnemies)
            {
                enemy.SetAIArchetype(AIArchetypeSelector.Offensive);
            }
            MMADoor.Play();
            MMADoor2.Play();
        });
        Deactivate(NavMeshObstacle);
        Activate(Trigger);
        DisplayText(LocalizationAccessHelperExtensions.T("CageFightFlowControl.02.JUST_A_WARM_UP"), 1f, false);

        var throwKey = SHGame.Instance.ControlsSettings.GetReadableKeyName("Throw");
        ExecuteFunction(() => { flow.RequestTutorialMessage("THROW_TUTORIAL_INPUT", "THROW", 5f, new string[1] { throwKey }); });
        KillemAllEnding(false);
    }

    private void InitEnemy(GameObject enemyObj)
    {
        BriraroAiController enemy = enemyObj.GetComponent<BriraroAiController>();
        secondWaveEnemies.Add(enemy);
    }
}
