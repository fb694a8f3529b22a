/*
 * Loads, fades in over one second, then calls InitEndless with no further steps.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Utilities.CameraEffects;


public class SnaxFlowControl : LevelTimeline
{
	// Script
	void Start()
	{
		Init();
		WaitForLevelLoad();

		StandardFadeIn(1.0f);

		InitEndless();

	}
}
