using UnityEngine;

/// <summary>
/// Test helper: plays the Animation once on the first left mouse hold.
/// </summary>
public class DeathTest : MonoBehaviour {

	// Use this for initialization
    bool used = false;
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        // GetMouseButton is true while held, so the flag keeps it to a single play.
        if (Input.GetMouseButton(0) && !used)
        {
            gameObject.GetComponent<Animation>().Play();
            used = true;
        }
	}
}
