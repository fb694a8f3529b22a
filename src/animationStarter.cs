using UnityEngine;

/// <summary>
/// Test helper: plays the Animation whenever the Equals key is pressed.
/// </summary>
public class animationStarter : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetKeyDown(KeyCode.Equals))
		{
			gameObject.GetComponent<Animation>().Play();
		}
	}
}
