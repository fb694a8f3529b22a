using UnityEngine;

/// <summary>
/// Releases fallingObject when this component is disabled.
/// </summary>
public class CeilingBrake : MonoBehaviour
{
	public GameObject fallingObject;
	/// <summary>
	/// Turning off isKinematic hands the object to physics, so it starts to fall. fallingObject
	/// needs a Rigidbody.
	/// </summary>
	void OnDisable()
	{
		if(fallingObject != null)
		{
			fallingObject.GetComponent<Rigidbody>().isKinematic = false;
		}
	}
	void Start()
	{
		
	}

	// Update is called once per frame
	void Update()
	{
		
	}
}
