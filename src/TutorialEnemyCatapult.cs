/*
 * Calls Launch on the first Update; after that, wasLaunched makes every later Update return at
 * once.
 */
using Utilities.CameraEffects;
using UnityEngine;

public class TutorialEnemyCatapult : MonoBehaviour
{
	bool wasLaunched;

	[SerializeField]
	private float forwardMultiplier;

	[SerializeField]
	private float upMultiplier;

	// Update is called once per frame
	void Update ()
	{
		if (wasLaunched) return;
		else Launch();
	}

	private void Launch()
	{		
		wasLaunched = true;
	}
}
