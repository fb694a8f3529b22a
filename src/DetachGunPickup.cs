/*
 * Releases a gun pickup from its holder a few frames after it starts, then sends it off with a
 * random push and spin. When rbToConnect is set, Start adds a FixedJoint and zeroes the body's
 * velocity. Update counts down frames and then time. Detach removes the component and any Joint,
 * moves the object under the pickups folder, and either throws it or lets it drop gently.
 */
using System;
using UnityEngine;

public class DetachGunPickup : MonoBehaviour
{
	public float TimeToDetach=0.3f;
	int count=7;
	public bool dropSoftly;

	Vector3 lastPosition;
	public Rigidbody rbToConnect;
	
	void Start()
	{
		if(rbToConnect!=null)
		{
			gameObject.AddComponent<FixedJoint>();
			GetComponent<Rigidbody>().velocity = Vector3.zero;

			transform.position = transform.position;
			transform.rotation = transform.rotation;			
		}
		// Overwriting the inspector value with -10 means Detach runs on the seventh Update, as
		// soon as the frame counter reaches zero.
		TimeToDetach = -10;
	}

	void Update()
	{
		count--;
		if(count>0){return;}
		TimeToDetach-=Time.deltaTime;
		if(TimeToDetach < 0)
		{
			Detach();
		}
		// The position from the last Update gives Detach its direction of travel.
		lastPosition = transform.position;
	}	
	
	public void Detach()
	{
		// Unity defers Destroy to the end of the frame, so the rest of this method still runs.
		Destroy(this);
		GetComponent<Rigidbody>().isKinematic = false;
		gameObject.transform.parent = Folders.Pickups;
		
		Vector3 dir = (transform.position - lastPosition).normalized;
		Destroy(gameObject.GetComponent<Joint>());
		
		if (!dropSoftly)
		{
			// A hard drop mixes the travel direction, a random push of up to 5.55 and an upward 2
			// with an impulse spin of up to 20. A soft drop zeroes velocity and uses far smaller
			// amounts.
			GetComponent<Rigidbody>().AddForce(dir + UnityEngine.Random.insideUnitSphere*5.55f + Vector3.up * 2, ForceMode.Acceleration);
			GetComponent<Rigidbody>().AddTorque(UnityEngine.Random.insideUnitSphere * 20, ForceMode.Impulse);
		}
		else
		{
			GetComponent<Rigidbody>().velocity = Vector3.zero;
			GetComponent<Rigidbody>().AddForce(dir.normalized*0 + UnityEngine.Random.insideUnitSphere * 0.05f + Vector3.up * 0.005f, ForceMode.Acceleration);
			GetComponent<Rigidbody>().AddTorque(UnityEngine.Random.insideUnitSphere * 0.1f, ForceMode.Impulse);
		}
	}
}
