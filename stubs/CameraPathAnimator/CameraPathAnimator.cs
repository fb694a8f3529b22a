// Stand-in for the Camera Path Animator asset: Play runs the camera along its path for pathSpeed seconds (moving
// nothing here); isPlaying holds until then.
using UnityEngine;

public class CameraPathAnimator : MonoBehaviour
{
    public float pathSpeed = 10f;

    float left;

    public bool isPlaying { get { return left > 0f; } }

    public void Play()
    {
        left = pathSpeed;
    }

    void Update()
    {
        if (left > 0f) left -= Time.deltaTime;
    }
}
