using UnityEngine;

/// <summary>
/// Marks the scene camera ("_Camera") and names its world camera and the camera that draws the
/// blackness.
/// </summary>
public class StandardCameraPrefab : MonoBehaviour
{
    public Camera StandardCamera;
    public Camera BlacknessCamera;
}
