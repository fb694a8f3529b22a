/*
 * Scripts a lobby level. It gives the player waepon, applies a time shift and fades in with text.
 * It then fires four bullets at speed 30 along the world x axis, b1 and b3 toward negative x and
 * b2 and b4 toward positive x. SecondPhase spawns once the count with spawners drops below one,
 * followed by the kill-all ending.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Utilities.CameraEffects;



public class newMatrixLobbyFlowControlVariantNormal : LevelTimeline {
	
	public GameObject SecondPhase;
	public GameObject waepon;
    public BriraroAiFactory[] enemyRow1;
    public Transform shotTarget1;
    public Bullet b1;
    public Bullet b2;
    public Bullet b3;
    public Bullet b4;

	void Start() {
		Init();
		GiveWeaponToPlayer(waepon);
		Timeshift(0.7f, 1.0f);
		StandardFadeIn(1f);
		DisplayText("newMatrixLobbyFlowControlVariantNormal.01.ONE_MORE_STEP".T(), 0.4f);
		ExecuteFunction(() =>
		{
			b1.LaunchInDirectionWithSpeed(new Vector3(-1, 0, 0), 30f);
			b2.LaunchInDirectionWithSpeed(new Vector3(1, 0, 0), 30f);
			
			b3.LaunchInDirectionWithSpeed(new Vector3(-1, 0, 0), 30f);
			b4.LaunchInDirectionWithSpeed(new Vector3(1, 0, 0), 30f);
		});
		EnemyCountBelowWithSpawners(1);
		
		SpawnEnemy(SecondPhase);
		KillemAllEnding(false);
	}
}
