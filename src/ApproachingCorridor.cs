/*
 * Queues one prompter line in a fresh speak lab, then clears it and goes on to the next level.
 */
using UnityEngine;
using Utilities.CameraEffects;
using Assets.Scripts.Utilities;


public class ApproachingCorridor : ApproachingBase {

	void Start () {
		InitTimeline();
		InitSpeakLab();
		
		AddPrompterToSpeakLab("ApproachingCorridor.01.E_VEREACHEDTHEPYAIDW4".T());

		EndSpeakLab();

		AddNextLevelPhase();
	}

}
