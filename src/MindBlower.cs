using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Watches a list of terminals, and once all of them are used it latches into an active state.
/// While active, it kills and breaks apart one AI body every 0.2 seconds as long as any controllers
/// remain.
/// </summary>
public class MindBlower : MonoBehaviour
{
	// Use this for initialization
	private void Start()
	{
	}

	// Update is called once per frame
	private void Update()
	{
		// allTerminalsUsed stays true only when every terminal is Used; an empty Terminals list activates on
		// the first frame.
		bool allTerminalsUsed = true;
		for (int i = 0; i < this.Terminals.Count; i++)
		{
			if (!this.Terminals[i].Used)
			{
				allTerminalsUsed = false;
			}
		}
		if (allTerminalsUsed)
		{
			// activated is only ever set, so later terminal states no longer matter.
			this.activated = true;
		}
		if (this.activated)
		{
			this.timer -= Time.deltaTime;
			// timer starts at -0.2, so the first body goes on the first active frame; each kill
			// resets it to 0.2.
			if (this.timer < 0f && BriraroAiManager.CURRENT.controllers.Count > 0)
			{
				this.timer = 0.2f;
				this.ShatterRandom();
			}
		}
	}

	private void ShatterRandom()
	{
		// Always takes the first controller in the list, whatever the method's name says.
		BriraroAiController pejAiController = BriraroAiManager.CURRENT.controllers[0];
		pejAiController.Body.GetComponent<PejAiBody>().Kill(null, null);
		pejAiController.Body.GetComponent<BodyMeshCutter>().GetBodyPart(BodyMeshCutter.BodyPart.Head).RemoveBodyPart(BodyPartMeshCutter.CutMode.Shatter, true, true, 0f);
		pejAiController.Body.GetComponent<BodyMeshCutter>().ExplosionForce = 1000f;
		foreach (BodyPartMeshCutter bodyPartMeshCutter in pejAiController.Body.GetComponent<BodyMeshCutter>().GetComponentsInChildren<BodyPartMeshCutter>())
		{
			bodyPartMeshCutter.RemoveBodyPart((UnityEngine.Random.value > 0.9f) ? BodyPartMeshCutter.CutMode.Cut : BodyPartMeshCutter.CutMode.Shatter, true, true, 0f);
		}
	}

	public List<InteractiveObject> Terminals;

	private bool activated;

	private float timer = -0.2f;
}
