/*
 * Asks the current TutorialManager for a tutorial message when the player enters, then destroys
 * itself so the request is made once.
 */
using UnityEngine;

public class TutorialTrigger : MonoBehaviour {

	public string RequiredPlayerKnowledge = "";

	public string Message = "";

	/// <summary>
	/// Both fields default to -1 and are forwarded unchanged as named arguments to
	/// RequestTutorialMessage.
	/// </summary>
	public float OptionalTimeOut = -1;
	public float OptionalDelay = -1;

	private bool counting=true;

	// Use this for initialization
	void Start () {
	
	}

	// Update is called once per frame
	void Update () {
	}

	void OnTriggerEnter (Collider col) {
		if (col.gameObject.tag == "Player") {
			TutorialManager.CURRENT.RequestTutorialMessage (Message, RequiredPlayerKnowledge, OptionalTimeOut: OptionalTimeOut, OptionalDelay: OptionalDelay);

			Destroy (gameObject);
		}
	}
}
