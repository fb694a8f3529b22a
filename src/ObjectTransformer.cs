using UnityEngine;

/// <summary>
/// Moves and turns an object (a door, a platform) between its start pose and the pose
/// MoveBy/RotateBy away from it: Play goes to the end pose over Duration seconds, PlayReversed back
/// to the start.
/// </summary>
public class ObjectTransformer : MonoBehaviour
{
    public Vector3 MoveBy;
    public Vector3 RotateBy;
    public float Duration = 1f;

    Vector3 startPosition;
    Quaternion startRotation;
    float progress, direction;

    void Awake()
    {
        startPosition = transform.localPosition;
        startRotation = transform.localRotation;
    }

    public void Play() { direction = 1f; }

    public void PlayReversed() { direction = -1f; }

    void Update()
    {
        if (direction == 0f) return;
        progress = Mathf.Clamp01(progress + direction * Time.deltaTime / Mathf.Max(Duration, 0.0001f));
        transform.localPosition = startPosition + MoveBy * progress;
        transform.localRotation = startRotation * Quaternion.Euler(RotateBy * progress);
        if (progress == 0f || progress == 1f) direction = 0f;
    }
}
