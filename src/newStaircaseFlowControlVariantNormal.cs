/*
 * Applies a time shift, fades in with text, and spawns SecondPhase once fewer than two enemies
 * remain. After two more seconds it waits for fewer than three before spawning ThirdPhase and
 * ending on the kill-all ending.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Utilities.CameraEffects;



public class newStaircaseFlowControlVariantNormal : LevelTimeline {
    public GameObject SecondPhase;
    public GameObject ThirdPhase;
    
	void Start() {
		Init();
		WaitForLevelLoad();
		Timeshift(0.2f, 1.0f);
		WaitRealtime(0.3f);
        StandardFadeIn(1f);
		
        DisplayText("newStaircaseFlowControl.01.THEY_ARE_DISPOSABLE".T(), 0.4f);
		EnemyCountBelow(2);
		SpawnEnemy(SecondPhase);
		Wait(2);
		EnemyCountBelow(3);
		SpawnEnemy(ThirdPhase);
		KillemAllEnding(false);
	}
}
