/*
 * Gives the object's AI controller its melee weapon prefab during Awake, before Start.
 */
using UnityEngine;

public class ChoiceKneelingGuy : MonoBehaviour {

	// Use this for initialization
	void Awake () {
        GetComponent<BriraroAiController>().PickupWeapon(GetComponent<BriraroAiController>().MeleeWeaponPrefab, null, true);
    }
	
	void Start () {

    }
	void Update () {
	}
}
