/*
 * Fades in, spawns EnemiesToSpawn once fewer than two enemies remain, then ends on the kill-all
 * ending.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Utilities.CameraEffects;

public class LotusRoadFlowControl : LevelTimeline {
	public GameObject EnemiesToSpawn;
	public GameObject WeaponToGivePrefab;
	void Start() {
		Init();
		WaitForLevelLoad();

		StandardFadeIn(1f);
		EnemyCountBelow(2);
		SpawnEnemy(EnemiesToSpawn);
		KillemAllEnding(false);
	}
}
