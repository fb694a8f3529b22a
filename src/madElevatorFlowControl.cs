/*
 * Runs the elevator level script: after the fade-in and text, it waits until fewer than two
 * enemies remain, then spawns EnemiesToSpawn and fades out the elevator sound. After
 * WaitRealtime(0.5f) it plays the ding, moves both doors and plays the corridor sound, then hands
 * over to KillemAllEnding(false).
 */
using UnityEngine;
using System.Collections.Generic;

public class madElevatorFlowControl : LevelTimeline {

    public GameObject EnemiesToSpawn;
    public GameObject Door1;
    public GameObject Door2;
    public AudioClip R_Elevator_din;
    public List<BriraroAiFactory> secondWaveSpawners;
    public List<BriraroAiController> secondWaveEnemies;
    // Use this for initialization

    void Start() {

        Init();

        WaitForLevelLoad();

        StandardFadeIn(1f);

        DisplayText("madElevatorFlowControl.01.ELEVATOR_PITCH".T(), 0.5f);

        WaitRealtime(0.5f);

        EnemyCountBelow(2);

        SpawnEnemy(EnemiesToSpawn);

        ExecuteFunction(() => {
            flow.FadeOutAudioAndDestroy("ATM elevator sound", 3);
        });

        WaitRealtime(0.5f);

        ExecuteFunction(() => {

            flow.PlayAudioInHead(R_Elevator_din, 0.2f);
            flow.ActivateMoveScript(Door1);
            flow.ActivateMoveScript(Door2);
            flow.PlayAudioOnScene("ATM corridor sound", 2, 1);
        });

        KillemAllEnding(false);
    }

    /// <summary>
    /// Records the AI controller of a spawned enemy in secondWaveEnemies.
    /// </summary>
    private void InitEnemy(GameObject enemyObj) {
        BriraroAiController aiController = enemyObj.GetComponent<BriraroAiController>();
        secondWaveEnemies.Add(aiController);
    }
}
