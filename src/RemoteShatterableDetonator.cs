using UnityEngine;

[RequireComponent(typeof (Shatterable))]
public class RemoteShatterableDetonator : MonoBehaviour
{
	private Shatterable shatterable;

	// Use this for initialization
	void Start()
	{
		shatterable = transform.GetComponent<Shatterable>();
	}

	// Update is called once per frame
	void Update ()
	{
		// There is no active check, so every instance in the scene shatters on the same P press.
		if (Input.GetKeyDown(KeyCode.P))
		{
			shatterable.ShatterExplosion();
		}
	}
}
