using UnityEngine;

using Galaxy;

public class SetMenuCamera : MonoBehaviour {

    #region "Variables"

    public Component ComponentUsingMenuTexture; // If Canvas, its world camera will be set to the UI Camera.

    #endregion
    // Use this for initialization
    void Start () {
        // Needs a GameObject named UICamera that has a Camera. Components other than Canvas are
        // left untouched.
        if(ComponentUsingMenuTexture is Canvas)
        {
            (ComponentUsingMenuTexture as Canvas).worldCamera = GameObject.Find("UICamera").GetComponent<Camera>();
        }
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
