// Stand-in for Camera Path Animator's CameraPathAnimator: Play runs the animation for animationTime seconds of game time;
// no camera is moved.
using UnityEngine;

public class CameraPathAnimator : MonoBehaviour
{
    public float animationTime = 10f;
    float elapsed;

    public bool isPlaying { get; private set; }

    public void Play()
    {
        elapsed = 0f;
        isPlaying = true;
    }

    void Update()
    {
        if (!isPlaying) return;
        elapsed += Time.deltaTime;
        if (elapsed >= animationTime) isPlaying = false;
    }
}
