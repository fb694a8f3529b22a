/*
 * Queues two prompter lines and one interactive chat in the speak lab, then the clear. After that
 * it calls AddNextLevelPhase twice, so two transition phases are queued.
 */
using UnityEngine;
using Utilities.CameraEffects;
using Assets.Scripts.Utilities;


public class Approaching7 : ApproachingBase {

	// Use this for initialization
	void Start () {
		InitTimeline ();
		new APPspeaklab ();

		InitSpeakLab ();
		AddPrompterToSpeakLab ("Approaching7.01.EPEATAFTERMEW4".T());
		AddPrompterToSpeakLab ("Approaching7.02.WILLHOTWITCHINTOTHEPYRAMIDCORE".T());
		AddChatToSpeakLab ("Approaching7.03.I_WILL_HOTSWITCH_INTO_THE_PYRAMID".T(), true);
		EndSpeakLab ();

		AddNextLevelPhase ();
		AddNextLevelPhase ();
	}

}
