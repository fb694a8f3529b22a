using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Activates enemies once a gun pickup that entered this trigger is destroyed, which happens when
/// it is taken.
/// </summary>
public class PistolGrabTrigger : MonoBehaviour
{
	public List<GameObject> enemiesToActivate;
	public GameObject gunPickupToMonitor;
	private bool attached;
	// Start is called before the first frame update
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{
		// Destruction is checked only after a pickup has entered. Unity objects compare equal to
		// null once destroyed.
		if(this.attached)
		{
			if(this.gunPickupToMonitor == null)
			{
				// Every entry must be non-null. This object is destroyed afterwards, so the
				// enemies activate once.
				foreach(var eneToActivate in enemiesToActivate){
					eneToActivate.SetActive(true);
				}
			Destroy(this.gameObject);
			}
		}
	}
void OnTriggerEnter(Collider col)
	{
		GunPickup script = col.gameObject.GetComponent<GunPickup>();
		if (script != null)
		{	
			// A later pickup replaces the one being watched.
			this.gunPickupToMonitor = col.gameObject;
			this.attached = true;
		}
	}
}
