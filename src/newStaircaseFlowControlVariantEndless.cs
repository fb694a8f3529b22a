/*
 * Loads, fades in over one second, then calls InitEndless.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Utilities.CameraEffects;


	
public class newStaircaseFlowControlVariantEndless : LevelTimeline {

	void Start() {
		Init();
		WaitForLevelLoad();
		StandardFadeIn(1f);
		InitEndless();
	}
}
