/*
 * Raises the current player's ULTRA flag on Start, and lowers it on disable or in End, which also
 * destroys this component.
 */
using System;
using UnityEngine;

public class UltraEndingPower : MonoBehaviour
{
	private void Start()
	{
		PlayerActions.CURRENT.ULTRA = true;
	}

	private void OnDisable()
	{
		PlayerActions.CURRENT.ULTRA = false;
	}

	private void End()
	{
		PlayerActions.CURRENT.ULTRA = false;
		UnityEngine.Object.Destroy(this);
	}
}
