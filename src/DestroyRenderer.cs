/*
 * Removes this GameObject's Renderer on Start and keeps the object itself.
 */
using UnityEngine;

public class DestroyRenderer : MonoBehaviour
{
	private void Start()
	{
		Object.Destroy(GetComponent<Renderer>());
	}
}
