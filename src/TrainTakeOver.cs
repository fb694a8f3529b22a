/*
 * Trigger volume: when a collider tagged "Player" enters, it plays the
 * ObjectTransformerDistributor on doors if one is attached, and otherwise does nothing.
 */
using UnityEngine;


public class TrainTakeOver : MonoBehaviour
{
	public GameObject doors;
	private void Start()
	{
	}

	void Update()
	{
	}

	void OnTriggerEnter(Collider other)
	{
		if (other.tag == "Player")
		{
			ObjectTransformerDistributor objectTransformersWithinDistributor = doors.GetComponent<ObjectTransformerDistributor>();
			if (objectTransformersWithinDistributor != null)
			{
				objectTransformersWithinDistributor.Play();
			}
		}
	}
}
