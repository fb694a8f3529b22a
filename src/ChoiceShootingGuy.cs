/*
 * Arms the AI with a pistol and zeroes its turn speeds so it holds still; Execute then snaps aim
 * to the target, maxes alertness and fires at the target's position.
 */
using UnityEngine;

public class ChoiceShootingGuy : MonoBehaviour {

    public GameObject target;
    PejAiWeapon weapon;

    void Awake () {
    }
	
	// Use this for initialization
	void Start () {
        GetComponent<BriraroAiController>().PickupWeapon(GetComponent<BriraroAiController>().PistolWeaponPrefab, null, true);
        GetComponent<BriraroAiController>().BodyRotationSpeed = 0f;
        GetComponent<BriraroAiController>().LookSpeed = 0f;
        weapon = GetComponent<BriraroAiController>().weapon;
    }
	void Update () {
	}
    void LateUpdate()
    {
        // Applied every frame, so alertness stays at minimum outside Execute.
        weapon.ForceMinWeaponAlertness();
    }
    public void Execute()
	{
		GetComponent<BriraroAiController>().InstantAimAtTarget(target);
        weapon.ForceMaxWeaponAlertness();
        weapon.Attack(target.transform.position);
	}
}
