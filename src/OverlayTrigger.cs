/*
 * Makes its box collider a trigger. When a Player-tagged object enters, it hands its overlay
 * objects to OverlayQueue and destroys itself, so it fires once.
 */
using UnityEngine;

[AddComponentMenu("SUPERHOT/Other/Overlay Trigger")]
[RequireComponent(typeof(BoxCollider))]
public class OverlayTrigger : MonoBehaviour
{

	public OverlayObject[] objects;
	public float generalDurationScale = 1f;

	void Awake()
	{
		GetComponent<Collider>().isTrigger = true;
	}

	void OnTriggerEnter(Collider col)
	{
		if (col.gameObject.tag == "Player")
		{
			OverlayQueue.Load(objects);

			Destroy(gameObject);
		}
	}
}
