/*
 * Shows one non-interactive line in a voices view at the first simple slot, closes the view, then
 * moves to the next level.
 */
using UnityEngine;
using Utilities.CameraEffects;
using Assets.Scripts.Utilities;


public class ApproachingDog1 : ApproachingBase {

	// Use this for initialization
	void Start () {
		InitTimeline ();
		StartVoicesSequence ();
		ResetVoicesSimplePositioning ();
		AddChatToVoicesSimplePositioning ("^Fr^Cr^M1THE TUTORIAL^W2", false);
		EndVoicesSequence ();
		AddNextLevelPhase ();

	}
	
}
