/*
 * Poolable component whose pool hooks do nothing and whose IsReady always returns true.
 */
using UnityEngine;

public class SpawnerEffect : MonoBehaviour, IPoolable
{
	private void Awake()
	{
	}

	private void Update()
	{
	}

	public void OnPoolEnter()
	{
	}

	public void OnPoolExit()
	{
	}

	public bool IsReady()
	{
		return true;
	}
}
