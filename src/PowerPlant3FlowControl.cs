/*
 * Loads, fades in over one second, then calls InitEndless.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Utilities.CameraEffects;



public class PowerPlant3FlowControl : LevelTimeline {

	void Start() {
		Init();
		WaitForLevelLoad();
        StandardFadeIn(1f);
        InitEndless();
	}
}
