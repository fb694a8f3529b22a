using UnityEngine;

public class initPosition : MonoBehaviour {
    public Vector3 startingPosition = new Vector3(0,0,-0);
    /// <summary>
    /// Set in Awake so the position is in place before any Start runs.
    /// </summary>
    void Awake() {
        gameObject.transform.position = startingPosition;
    }
	// Use this for initialization
	void Start () {


	}


	// Update is called once per frame
	void Update () {

	}
}
