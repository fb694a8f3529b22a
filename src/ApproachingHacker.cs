/*
 * Queues one prompter line and one interactive chat in the speak lab, then clears the lab and
 * queues the next-level transition.
 */
using UnityEngine;
using Utilities.CameraEffects;
using Assets.Scripts.Utilities;


public class ApproachingHacker : ApproachingBase {

	// Use this for initialization
	void Start () {
		InitTimeline ();
		new APPspeaklab ();

		InitSpeakLab ();
		AddPrompterToSpeakLab ("ApproachingHacker.01.OURMINDISSOFTARE".T());
		AddChatToSpeakLab ("ApproachingHacker.02.MY_BODY_IS_HOLDING_ME_BACK".T(), true);
		EndSpeakLab ();

		AddNextLevelPhase ();
	}

}
