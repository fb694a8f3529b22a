/*
 * Shows one non-interactive line in a new voices view, removes the view, and then queues the
 * transition to the next level.
 */
using UnityEngine;
using Utilities.CameraEffects;
using Assets.Scripts.Utilities;


public class ApproachingDog3 : ApproachingBase {

	void Start ()
	{
		InitTimeline ();
		StartVoicesSequence ();
		ResetVoicesSimplePositioning ();
		AddChatToVoicesSimplePositioning ("^Fr^Cr^M3WE HAVEN'T FORGOTTEN ABOUT YOU^W2", false);
		EndVoicesSequence ();
		AddNextLevelPhase ();

	}

}
