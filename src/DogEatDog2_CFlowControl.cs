/*
 * Runs three waves in a row after the time shift and fade-in. PopUpEnemy, FirstEnemies and
 * SecondEnemies each spawn only once the count has dropped below one. Two seconds after the last
 * wave, flow.LoadNextLevelWithTunnels loads the next level.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Utilities.CameraEffects;



public class DogEatDog2_CFlowControl : LevelTimeline {
    public GameObject PopUpEnemy;
    public GameObject FirstEnemies;
	public GameObject SecondEnemies;

	void Start() {
		Init();
		WaitForLevelLoad();
        Timeshift(0.6f, 1.0f);

		StandardFadeIn(1f);
		DisplayText("combayt|test", 0.4f);
		EnemyCountBelow(1);

        SpawnEnemy(PopUpEnemy);
        EnemyCountBelow(1);

        SpawnEnemy(FirstEnemies);
        EnemyCountBelow(1);

        SpawnEnemy(SecondEnemies);
        EnemyCountBelow(1);

        Wait(2.0f);
		ImplementedAction(() => {
			return flow.LoadNextLevelWithTunnels();
		});



	}
}
