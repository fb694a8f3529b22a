/*
 * When a Player-tagged collider enters, sets ENDINGTRIGGER on the scene's LevelFlowControl and
 * destroys itself. If none is found, the trigger stays for later entries.
 */
using System;
using UnityEngine;

public class LevelEnderTrigger : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}

	private void OnTriggerEnter(Collider col)
	{
		if (col.gameObject.tag == "Player")
		{
			LevelFlowControl levelFlowControl = UnityEngine.Object.FindObjectOfType<LevelFlowControl>();
			if (levelFlowControl != null)
			{
				levelFlowControl.ENDINGTRIGGER = true;
				UnityEngine.Object.Destroy(base.gameObject);
			}
		}
	}
}
