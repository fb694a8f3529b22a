/*
 * Queues a speak-lab scene with two prompter lines and an interactive chat line, then clears the
 * lab and queues the transition to the next level.
 */
using UnityEngine;
using Utilities.CameraEffects;
using Assets.Scripts.Utilities;


public class Approaching5 : ApproachingBase {

	// Use this for initialization
	void Start () {
		InitTimeline ();
		new APPspeaklab ();

		InitSpeakLab ();
		AddPrompterToSpeakLab ("Approaching5.01.EPEATAFTERMEW8".T());
		AddPrompterToSpeakLab ("Approaching5.02.YBODYISDISOABLE".T());
		AddChatToSpeakLab ("Approaching5.03.MY_BODY_IS_DISPOSABLE".T(), true);
		EndSpeakLab ();

		AddNextLevelPhase ();
	}

}
