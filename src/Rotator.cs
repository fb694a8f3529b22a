using UnityEngine;

public class Rotator : MonoBehaviour {
    public static bool ForceIK;
	// Use this for initialization
	void Start () {
        // Set from the scene name at Start, and true only in that one scene.
        ForceIK = Application.loadedLevelName == "LevelTest#77 HackerRoom";
	}
	
	// Update is called once per frame
	void Update () {
        // Copies only rotation, every frame, so the object always faces the way the standard
        // camera does.
        var rot = CameraManager.Instance.StandardCameraTransform.rotation;
        transform.rotation =rot;
    }
}
