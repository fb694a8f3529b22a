/*
 * Fades in and issues the "god 1" console command. It shows text after two real-time seconds,
 * activates JaJebe two seconds later, and ends on the kill-all ending.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Utilities.CameraEffects;



public class ZenrorenDonutAlleyFlowControl : LevelTimeline {
    public GameObject JaJebe;
	void Start() {
		Init();
		WaitForLevelLoad();
        StandardFadeIn(1f);
        ConsoleCommand("god 1");
        WaitRealtime(2f);
        DisplayText("DUPA", 0.4f);
        Wait(2f);
        Activate(JaJebe);
        KillemAllEnding(false);

	}
}
