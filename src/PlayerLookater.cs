/*
 * Turns the player's camera pivots toward a position. As a component, it aims at its own position
 * on Start and for three Update frames, then destroys itself. Static helpers find the object
 * tagged Player and set its CameraLook pivots instantly, or tween the standard camera rotation
 * with HOTween through one shared tweener.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;



public class PlayerLookater : MonoBehaviour {
	[ShowInDebug]
	public float rotationX;
	[ShowInDebug]
	public float rotationY;
	[ShowInDebug]
	public Quaternion cameraRotation;
	int count = 0;


	/// <summary>
	/// Static and shared, so a new tweened look kills the previous one whichever component started
	/// it.
	/// </summary>
	private static Tweener rotationTweener;
	// Use this for initialization
	void Start () 
	{
		PlayerLookater.MakePlayerLookAt(this.gameObject.transform.position);
	}
	
	// Update is called once per frame
	void Update () 
	{
		MakePlayerLookAt(this.gameObject.transform.position);
		// count is 0, 1 and 2 on the first three Updates; Destroy takes effect at the end of the
		// third.
		if(count == 2)
		{
			Destroy(this.gameObject);
		}
		count++;
	}

	public static void MakePlayerLookAt(Vector3 pos)
	{
		var player = GameObject.FindWithTag("Player");

		// Returns silently when no object is tagged Player.
		if (player == null)
		{
			return;
		}

		CameraLook[] camLookers = player.GetComponentsInChildren<CameraLook>();
		foreach ( CameraLook camLooker in camLookers)
		{
			camLooker.pivotX.localRotation = Quaternion.identity;
			camLooker.pivotY.localRotation = Quaternion.identity;
			camLooker.pivotX.LookAt(pos);
			camLooker.pivotX.localRotation = Quaternion.Euler(0,camLooker.transform.rotation.eulerAngles.y, 0);
			camLooker.pivotY.LookAt(pos);
			// eulerAngles.x runs from 0 to 360, so an upward pitch of 30° reads as 330. When
			// maximumY is below that, the angle becomes -30 and rotationY becomes 30, which keeps
			// CameraLook's own pitch in step.
			float angle = camLooker.pivotY.rotation.eulerAngles.x;
			if(angle > camLooker.maximumY)
			{
				angle -= 360;
			}
			camLooker.pivotY.localRotation = Quaternion.Euler(angle, 0.0f, 0);
			camLooker.rotationY = -angle;
		}
	}

	public static void MakePlayerLookAtTweened(Vector3 pos, float time = 1.0f)
	{
		var playerCameraTransform = CameraManager.Instance.StandardCameraTransform;

		var quat = Quaternion.LookRotation(pos - playerCameraTransform.position);

		// Kills any running tween first, so the two do not fight over the camera rotation.
		StopLooking();
		rotationTweener = HOTween.To(playerCameraTransform, time, new TweenParms()
		                             .Prop("rotation", quat)
		                             .UpdateType(UpdateType.Update)
		                             .Ease(EaseType.EaseInOutSine)
		                             .UpdateType(UpdateType.Update));
	}

	public static void StopLooking()
	{
		if (rotationTweener != null )
			rotationTweener.Kill();
	}

	public static void PlayerExclamationMarkLookOverThereExclamationMark(Vector3 pos)
	{
		var player = GameObject.FindWithTag("Player");

		if (player == null)
		{
			return;
		}

		CameraLook[] camLookers = player.GetComponentsInChildren<CameraLook>();
		foreach ( CameraLook camLooker in camLookers)
		{
			// Unlike MakePlayerLookAt, this leaves rotationY unchanged and does not wrap the pitch
			// angle.
			camLooker.transform.localRotation = Quaternion.identity;
			camLooker.pivotX.LookAt(pos);
			camLooker.pivotX.localRotation = Quaternion.Euler(0,camLooker.pivotX.rotation.eulerAngles.y, 0);
			camLooker.pivotY.LookAt(pos);
			camLooker.pivotY.localRotation = Quaternion.Euler(camLooker.pivotY.rotation.eulerAngles.x, 0.0f, 0);
		}
	}
}
