/*
 * Rotates this object about axis each frame by angle times the unscaled frame time.
 */
using UnityEngine;

public class CreditsTransformer : MonoBehaviour
{
	public Vector3 axis;
	public float angle;

	void Start()
	{

	}

	void Update()
	{
		transform.RotateAround(axis, angle * Time.unscaledDeltaTime);
	}
}
