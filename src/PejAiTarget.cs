using UnityEngine;

/// <summary>
/// Base of an enemy's aim and look targets: this object swings around Pivot towards Target at
/// TurnSpeed degrees a second (at once in ImmidiateMode), notes whether the target is within
/// SightAngle of Body's facing, and lets the subclass correct its position and react when the
/// target is out of sight.
/// </summary>
public abstract class PejAiTarget : MonoBehaviour
{
    public Transform Target;
    public Transform Body;
    public float TurnSpeed = 360f;
    public float SightAngle = 60f;
    public bool ImmidiateMode;
    protected bool isTargetInSight;

    public abstract Transform Pivot { get; }

    public Vector3 TargetPosition
    {
        get { return Target != null ? Target.position : transform.position; }
    }

    public bool IsTargetInSight()
    {
        return isTargetInSight;
    }

    protected virtual void CorrectPosition() { }

    protected virtual void OnTargetPositionCorrect(float angle) { }

    protected virtual void LateUpdate()
    {
        Transform pivot = Pivot;
        if (pivot == null || Body == null)
            return;
        Vector3 toTarget = TargetPosition - pivot.position;
        Vector3 flat = new Vector3(toTarget.x, 0f, toTarget.z);
        // Positive when the target is to the left of Body's facing.
        float angle = Vector3.Angle(flat, Body.forward) * Mathf.Sign(Vector3.Cross(flat, Body.forward).y);
        isTargetInSight = Mathf.Abs(angle) <= SightAngle;
        if (!isTargetInSight)
            OnTargetPositionCorrect(angle);
        Vector3 current = transform.position - pivot.position;
        transform.position = pivot.position + (ImmidiateMode ? toTarget : Vector3.RotateTowards(current, toTarget, TurnSpeed * Mathf.Deg2Rad * Time.deltaTime, float.MaxValue));
        CorrectPosition();
    }
}
