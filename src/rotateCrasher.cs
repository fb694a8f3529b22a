using UnityEngine;

/// <summary>
/// Spins the object around its own up axis.
/// </summary>
public class rotateCrasher : MonoBehaviour
{
	public float rotationSpeed;
	void Start()
	{
		
	}

	// Update is called once per frame
	void Update()
	{
		// At rotationSpeed 1 this turns 90 degrees per second, scaled by game time, so slow motion
		// slows it too.
		transform.RotateAround (transform.position, transform.up, Time.deltaTime * 90f * rotationSpeed );
		
	}
}
