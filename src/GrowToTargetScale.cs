using UnityEngine;

/// <summary>
/// Grows its object from nothing to TargetScale over Duration seconds; Restart grows it again (a
/// reused particle).
/// </summary>
public class GrowToTargetScale : MonoBehaviour
{
    public Vector3 TargetScale = Vector3.one;
    public float Duration = 0.25f;
    float elapsed;

    void Start() { Restart(); }

    public void Restart()
    {
        elapsed = 0f;
        transform.localScale = Vector3.zero;
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        transform.localScale = Vector3.Lerp(Vector3.zero, TargetScale, Duration > 0f ? elapsed / Duration : 1f);
    }
}
