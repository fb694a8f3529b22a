/*
 * Scripts two rounds of the same password prompt in separate voices views. The first ends with a
 * blinking 3 s message and the second with another blinking message after a 1.5 s wait. The input
 * line uses writing speed 1.
 */
using UnityEngine;
using Utilities.CameraEffects;
using Assets.Scripts.Utilities;


public class ApproachingPassword : ApproachingBase {

	void Start ()
	{
		InitTimeline ();
		StartVoicesSequence ();
		ResetVoicesSimplePositioning ();
		AddChatToVoicesSimplePositioning ( "ApproachingPassword.01.PASSWORD_REQUIRED".T(), false);
		AddChatToVoicesSimplePositioning ( "ApproachingPassword.02.".T(), true, -1, 1);
		EndVoicesSequence ();
		AddTalkingToMachinePhaseInstant ("ApproachingPassword.03.WRONG".T(), 'r', 'r', 3, true);
		StartVoicesSequence ();
		ResetVoicesSimplePositioning ();
		AddChatToVoicesSimplePositioning ( "ApproachingPassword.01.PASSWORD_REQUIRED".T(), false);
		AddChatToVoicesSimplePositioning ( "ApproachingPassword.02.".T(), true, -1, 1);
		EndVoicesSequence ();
		AddWait (1.5f);
		AddTalkingToMachinePhaseInstant ("ApproachingPassword.09.ACCESS_GRANTED".T(), 'r', 'r', 3, true);

		AddNextLevelPhase ();
		// Queued after the transition phase, it stores the current level as last played and saves
		// it if it is the highest reached.
		timeline.NewPhase ().OnStart (()=>{
			SaveManager.Instance.SetValue("lastPlayedLevel", LevelSetup.CurrentLevelInfo);
			LevelSetup.SaveIfHighest (LevelSetup.CurrentLevelInfo);
		});
	}

}
