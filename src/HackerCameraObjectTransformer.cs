using UnityEngine;

/// <summary>
/// The hacker room's security camera: each poll turns it a little further along its sweep
/// (SweepAngle degrees about its up axis) so that the sweep takes the given seconds; Success once
/// the sweep has been made.
/// </summary>
public class HackerCameraObjectTransformer : MonoBehaviour
{
    public float SweepAngle = 90f;

    float elapsed;
    Quaternion startRotation;

    void Awake()
    {
        startRotation = transform.localRotation;
    }

    public Status UpdateSecurityCamera(float duration)
    {
        elapsed = Mathf.Min(elapsed + Time.deltaTime, duration);
        transform.localRotation = startRotation * Quaternion.Euler(0f, SweepAngle * elapsed / duration, 0f);
        return elapsed >= duration ? Status.Success : Status.Running;
    }
}
