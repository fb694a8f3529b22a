using UnityEngine;

/// <summary>
/// Empty behaviour that does nothing at runtime.
/// </summary>
public class MenuCameraAnimation : MonoBehaviour {
    // Use this for initialization
    void Start () {
    }
	
	// Update is called once per frame
	void Update () {
	}
}
