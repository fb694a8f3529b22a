/*
 * Aims from the animator's muzzle: IsReady is true when the target is in sight and the
 * muzzle-to-target direction lies within 5 degrees of the muzzle-to-this-object direction.
 */
using InputSystem;
using UnityEngine;

public class AimTarget : PejAiTarget {
	public PejAiAnimator Animator;
	public override UnityEngine.Transform Pivot {
		get {
			if (Animator != null)
				return Animator.GetMuzzleTransform ();
			return null;
		}
	}

	public bool IsReady()
	{
		if (isTargetInSight) {
			var toTargetDir = (TargetPosition - Pivot.position).normalized;
			var currentDir = (transform.position - Pivot.position).normalized;
			return Vector3.Angle(toTargetDir, currentDir) < 5;
		}
		return false;
	}

	/// <summary>
	/// Mathf.Sign returns 1 for zero, so an angle of exactly 0 turns left.
	/// </summary>
	protected override void OnTargetPositionCorrect(float angle)
	{
		if (Animator != null) {
			if (Mathf.Sign (angle) > 0)
				Animator.TurnLeft ();
			else
				Animator.TurnRight ();
		}
	}

	public float GetAngleBetweenArmAndTarget()
	{
		var toTargetDir = (TargetPosition - Pivot.position).normalized;
		var currentDir = (transform.position - Pivot.position).normalized;
		return Vector3.Angle(toTargetDir, currentDir);
	}

}
