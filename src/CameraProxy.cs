using UnityEngine;

/// <summary>
/// Holds the field of view effects animate and puts it on the camera beside it each frame.
/// </summary>
public class CameraProxy : MonoBehaviour
{
    public static CameraProxy Instance;
    public float fov = 60f;

    void Awake()
    {
        Instance = this;
        Camera camera = GetComponent<Camera>();
        if (camera != null) fov = camera.fieldOfView;
    }

    void LateUpdate()
    {
        Camera camera = GetComponent<Camera>();
        if (camera != null) camera.fieldOfView = fov;
    }
}
