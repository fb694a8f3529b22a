using UnityEngine;

/// <summary>
/// The free camera of photo mode; CameraManager puts the standard camera under it.
/// </summary>
public class PhotoModeCamera : MonoBehaviour
{
    public Camera Camera { get { return GetComponent<Camera>(); } }
}
