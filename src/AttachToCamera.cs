/*
 * Each LateUpdate places this object one unit in front of the camera, with the camera's rotation.
 * When usePlayerCamera is set, the camera used is the one on the object named WeaponCamera.
 */
using UnityEngine;

public class AttachToCamera : MonoBehaviour
{
    public Camera cam;
    public bool usePlayerCamera = true;

    // Use this for initialization
    void Start()
    {
        if (usePlayerCamera)
        {
            cam = GameObject.Find("WeaponCamera").GetComponent<Camera>();
        }
    }

    void LateUpdate()
    {
        if (cam != null)
        {
            Quaternion rot = cam.transform.rotation;
            Vector3 pos = cam.transform.position;
            transform.position = pos;
            transform.rotation = rot;
            transform.position += transform.forward * 1.0f;

        }
    }
}
