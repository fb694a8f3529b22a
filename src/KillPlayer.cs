/*
 * Kills the player at this object's position when a collider named _Player enters its trigger.
 */
using UnityEngine;

public class KillPlayer : MonoBehaviour {

    void OnTriggerEnter (Collider other) {
        if ( other.gameObject.name == "_Player" )
            PlayerActions.CURRENT.Kill( transform.position , true);
    }
}
