/*
 * Holds a replay name and timing fields, but its Start and Update bodies are empty.
 */
using SHReplays;
using UnityEngine;

public class BralarixStarter : MonoBehaviour
{
	public string replayName;

	private int frameCounter = 1;

	private float _replayTimeStart;

	private float _replayRealTimeStart;

	private void Start()
	{
	}

	private void Update()
	{
	}
}
