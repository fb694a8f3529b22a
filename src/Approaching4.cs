/*
 * Queues a speak-lab scene with two prompter lines and one interactive chat line, then clears the
 * lab and moves on to the next level.
 */
using UnityEngine;
using Utilities.CameraEffects;
using Assets.Scripts.Utilities;


public class Approaching4 : ApproachingBase {

	// Use this for initialization
	void Start () {
		InitTimeline ();
		new APPspeaklab ();

		InitSpeakLab ();
		AddPrompterToSpeakLab ("Approaching4.01.EPEATAFTERMEW8".T());
		AddPrompterToSpeakLab ("Approaching4.02.YMINDISSOFWARE".T());
		AddChatToSpeakLab ("Approaching4.03.MY_MIND_IS_SOFTWARE".T(), true);
		EndSpeakLab ();

		AddNextLevelPhase ();
	}

}
