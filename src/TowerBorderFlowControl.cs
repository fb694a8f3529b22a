/*
 * Applies a time shift and waits one real-time second before fading in and showing the border
 * text. SecondPhase spawns once the count with spawners drops below two, then the kill-all ending
 * follows.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Utilities.CameraEffects;

public class TowerBorderFlowControl : LevelTimeline {
    public GameObject SecondPhase;
	
	void Start() {
		Init();
		WaitForLevelLoad();
        Timeshift(0.3f, 1.0f);
		WaitRealtime(1.0f);
		StandardFadeIn(1f);
		DisplayText("TowerBorderFlowControl.01.BORDER_LINE".T(), 0.4f);
		EnemyCountBelowWithSpawners(2);
		SpawnEnemy(SecondPhase);
		KillemAllEnding(false);
	}
}
