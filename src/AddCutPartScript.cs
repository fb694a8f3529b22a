/*
 * Attaches a CutPartOnCollision component to this object and every active descendant.
 */
using UnityEngine;

public class AddCutPartScript : MonoBehaviour
{
	private void Start()
	{
		foreach (Transform transform in base.GetComponentsInChildren<Transform>())
		{
			transform.gameObject.AddComponent<CutPartOnCollision>();
		}
	}

	private void Update()
	{
	}
}
