using UnityEngine;

/// <summary>
/// Follows the player's camera with a lag (the view that replays and captures record); a snap puts
/// it on the camera at once, now (SnapInstant) or in its next update (Snap).
/// </summary>
public class DampedCameraFollower : MonoBehaviour
{
    public static DampedCameraFollower current;
    public Camera CameraToFollow;
    public float Damping = 0.5f;
    bool snapPending;

    void Awake()
    {
        current = this;
    }

    public static void Snap()
    {
        if (current != null) current.snapPending = true;
    }

    public static void SnapInstant()
    {
        if (current != null) current.Follow(1f);
    }

    void LateUpdate()
    {
        Follow(snapPending ? 1f : 1f - Mathf.Pow(Damping, Time.unscaledDeltaTime * 60f));
        snapPending = false;
    }

    void Follow(float t)
    {
        if (CameraToFollow == null) return;
        Transform target = CameraToFollow.transform;
        transform.position = Vector3.Lerp(transform.position, target.position, t);
        transform.rotation = Quaternion.Slerp(transform.rotation, target.rotation, t);
    }
}
