/*
 * Teleports the player to Target, plays the StaticPunch camera effect, and can also show
 * Notification and turn the view toward LookTarget.
 */
using UnityEngine;
using Utilities;
using Utilities.CameraEffects;

public class TeleportTrigger : MonoBehaviour {

	public Transform Target;

	public Transform LookTarget;

	public string Notification = "";

	/// <summary>
	/// This trigger is never destroyed, so it fires again each time the player enters it.
	/// </summary>
	void OnTriggerEnter (Collider col) {
		if (col.gameObject.tag == "Player") {
			PlayerActions.InstantTeleport (Target);
			CameraEffectsManager.Instance["StaticPunch"].Play();

			if(Notification!=""){
				TextManager.DisplayQuick (Notification, 0.4f);
			}

			if(LookTarget!=null){
				PlayerLookater.MakePlayerLookAt(LookTarget.position);
			}
		}
	}
}
