/*
 * Keeps enemy inactive from Start until something tagged Player enters the trigger. It then
 * activates enemy and deactivates this object, so it fires only once.
 */
using UnityEngine;

public class acrivateOnTrigger : MonoBehaviour
{   
    public GameObject enemy;
	void Start()
	{	
		enemy.SetActive(false);
	}

    void OnTriggerEnter(Collider other)
	{
		if (other.tag == "Player")
		{
			enemy.SetActive(true);
            this.gameObject.SetActive(false);

		}
	
	}
}
