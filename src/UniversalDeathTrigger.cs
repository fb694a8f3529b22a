/*
 * Receives trigger entries but does nothing with them.
 */
using UnityEngine;

public class UniversalDeathTrigger : MonoBehaviour {

    void OnTriggerEnter(Collider col)
    {
         
    }
}
