/*
 * Starts endless mode on the scene's EndlessControl after load and fade-in. The lookup runs in
 * Start itself, and if none is found the step does nothing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Utilities.CameraEffects;



public class LevelTest59_LabEndless2FlowControl : LevelTimeline {

	void Start() {
		Init();
		WaitForLevelLoad();
        StandardFadeIn(1f);
		EndlessControl control = FindObjectOfType<EndlessControl>();
		ExecuteFunction(()=>{if(control != null){control.StartEndless();}});
    }
}
