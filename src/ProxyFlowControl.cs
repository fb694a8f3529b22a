/*
 * Loads, fades in, calls InitEndless and then queues the kill-all ending as the final step.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Utilities.CameraEffects;


public class ProxyFlowControl : LevelTimeline
{
	// Script
	void Start()
	{
		Init();
		WaitForLevelLoad();
		StandardFadeIn(1.0f);
		InitEndless();
		KillemAllEnding(false);
	}
}
