/*
 * Toggles a chosen object on or off each time a Player-tagged collider enters this trigger.
 */
using UnityEngine;

public class SwitchActivityTrigger : MonoBehaviour {

	public GameObject ObjectToChange;

	public void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.CompareTag("Player") && ObjectToChange != null)
		{
			ObjectToChange.SetActive (!ObjectToChange.activeSelf);
		}
	}

}
