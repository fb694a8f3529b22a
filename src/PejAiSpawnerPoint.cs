/*
 * Deletes this marker's renderer when play starts.
 */
using System;
using UnityEngine;

public class PejAiSpawnerPoint : MonoBehaviour
{
	private void Start()
	{
		UnityEngine.Object.Destroy(base.GetComponent<Renderer>());
	}
}
