using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Both callbacks are empty, so this component adds no runtime behaviour.
/// </summary>
public class StunOnPickUp : MonoBehaviour
{
    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
