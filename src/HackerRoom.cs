using System.Linq;
using UnityEngine;

public class HackerRoom : HackerControlBase
{
	// Use this for initialization
	private void Awake()
	{
		// GameObject.Find sees only active objects, so LevelFlowControls must be active at Awake.
		object obj = GameObject.Find("LevelFlowControls");
		// Passing true includes inactive children, so an inactive child can be found and switched
		// on.
		Transform transform = ((GameObject)obj).GetComponentsInChildren<Transform>(true).FirstOrDefault((Transform x) => x.gameObject.name == "LevelFlowControlH4x0rR00m");
		if (transform != null)
		{
			transform.gameObject.SetActive(true);
		}
	}

	// Update is called once per frame
	private void Update()
	{
	}
}
