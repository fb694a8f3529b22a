/*
 * Feeds an Animator two values each frame: the signed angle between the smoothed movement
 * direction and the smoothed aim direction, and the raw movement speed. Start disables the object
 * unless the loaded scene is the one named in the check, so outside that scene Update never runs.
 */
using UnityEngine;

public class PlayerAnimationController : MonoBehaviour
{

	public Transform weapon;
	PlayerController controller;

	Animator animator;
	Vector3 smoothAgentVelocity;
	Vector3 smoothAimDirection;

	void Start()
	{
		// Requires a PlayerController on the parent; Update reads its velocity every frame.
		controller = transform.parent.GetComponent<PlayerController>();
		animator = GetComponent<Animator>();

		if (Application.loadedLevelName !="LevelTest#77 HackerRoom")
		{
			gameObject.SetActive(false);
			return;
		}
	}

	void Update()
	{
		// calculating direction we are running in
		Vector3 agentVelocity;
		agentVelocity = controller.transform.TransformDirection(controller.velocity);
		agentVelocity.y = 0f;
		agentVelocity.Normalize();
		// Exponential smoothing: each frame keeps 75% of the old direction and adds 25% of the new
		// one, so a sudden turn settles over a few frames.
		smoothAgentVelocity *= .75f;
		smoothAgentVelocity += agentVelocity * .25f;

		// calculating direction we aim towards
		Vector3 aimDirection;
		aimDirection = transform.forward;
		aimDirection.y = 0f;
		aimDirection.Normalize();
		smoothAimDirection *= .75f;
		smoothAimDirection += aimDirection * .25f;

		// get the magnitud and "sign" of the angle between velocity and maim direction
		float aimMoveAngle = Vector3.Angle(smoothAgentVelocity, smoothAimDirection) * Mathf.Sign(Vector3.Cross(smoothAgentVelocity, smoothAimDirection).y);


		animator.SetFloat("AimMoveAngle", aimMoveAngle);
		animator.SetFloat("Speed", controller.velocity.magnitude);
	}

	void OnAnimatorIK(int layerIndex)
	{
	}

	void OnFootstep()
	{
	}
}
