/*
 * Loads, fades in, shows a short text for 0.8 and issues the console command "god 1".
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Utilities.CameraEffects;



public class VelrevoDonutAlleyFlowControl : LevelTimeline {

	void Start() {
		Init();
		WaitForLevelLoad();
        StandardFadeIn(1f);
        DisplayText("lol", 0.8f);
        ConsoleCommand("god 1");

	}
}
