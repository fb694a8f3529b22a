// The free camera of photo mode; CameraManager puts the standard camera under it.
using UnityEngine;

public class PhotoModeCamera : MonoBehaviour
{
    public Camera Camera { get { return GetComponent<Camera>(); } }
}
