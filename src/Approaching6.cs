/*
 * Queues a short speak-lab scene: two prompter lines, then an interactive chat the player must
 * complete, then the clear and the next-level transition.
 */
using UnityEngine;
using Utilities.CameraEffects;
using Assets.Scripts.Utilities;


public class Approaching6 : ApproachingBase {

	// Use this for initialization
	void Start () {
		InitTimeline ();
		new APPspeaklab ();

		InitSpeakLab ();
		AddPrompterToSpeakLab ("Approaching6.01.EPEATAFTERMEW8".T());
		AddPrompterToSpeakLab ("Approaching6.02.HESYSEMWILLSETMEFREE".T());
		AddChatToSpeakLab ("Approaching6.03.THE_SYSTEM_WILL_SET_ME_FREE".T(), true);
		EndSpeakLab ();

		AddNextLevelPhase ();
	}

}
