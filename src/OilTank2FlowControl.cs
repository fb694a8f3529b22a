/*
 * Loads, fades in over one second and ends on the kill-all ending.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Utilities.CameraEffects;



public class OilTank2FlowControl : LevelTimeline {

	void Start() {
		Init();
		WaitForLevelLoad();
		StandardFadeIn(1f);
		KillemAllEnding(false);
	}
}
