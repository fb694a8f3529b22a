/*
 * Holds a chain-broken flag and plays the disappear effect on scene sculptures, each with a random
 * delay.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DogChainFlowControl : MonoBehaviour
{
	private bool chainBroken;

	private List<SculptureDisappearEffect> figures;

	public bool ChainBroken
	{
		get
		{
			return chainBroken;
		}
		set
		{
			chainBroken = value;
		}
	}

	public void DisappearAllFigures(float effectTime = 0.5f, float offset = 0f)
	{
		if (figures == null)
		{
			// The scene is searched only once; figures created later are never included.
			figures = Object.FindObjectsOfType<SculptureDisappearEffect>().ToList();
		}
		foreach (SculptureDisappearEffect figure in figures)
		{
			// With the default offset of 0, every figure starts without delay.
			figure.Play(effectTime, Random.Range(0f, offset));
		}
	}
}
