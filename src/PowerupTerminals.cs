/*
 * Watches its child terminals and, while none of them holds a powerup, counts down and then gives
 * one random terminal a random prefab from PowerupPrefabs. Empty terminals are marked Used every
 * frame. The countdown runs only while all terminals are empty, and it restarts at 10 s after each
 * spawn.
 */
using UnityEngine;

using System;

using System.Collections.Generic;
public class PowerupTerminals : MonoBehaviour {
	public float defaultNoPowerupTime = 10f;
	public float noPowerupTime = 10;
	private InstantiatorInteractiveObject[] terminals;
	public List<GameObject> PowerupPrefabs;
	// Use this for initialization
	void Start () {
		terminals = this.gameObject.GetComponentsInChildren<InstantiatorInteractiveObject>();
	}
	
	// Update is called once per frame
	void Update () {
		bool noPowerupsAvailable = false;
		for (int i = 0; i<terminals.Length; i++) {
			if(terminals[i].ObjectToInstantiate != null)
			{
				// True when any terminal holds a prefab; the countdown runs only while this stays
				// false.
				noPowerupsAvailable = true;
			} else 
			{
				terminals[i].Used = true;
			}

		}

		if(!noPowerupsAvailable)
		{
			noPowerupTime -= Time.deltaTime;
			if(noPowerupTime<0){
				AddRandomPowerupToRandomTerminal();
				// Restarts at 10 s, so with a prefab list a new powerup appears every 10 s while
				// all terminals stay empty.
				noPowerupTime = 10;
			}
		}
		
	}

	private void AddRandomPowerupToRandomTerminal()
	{
		// Int Random.Range excludes the upper bound, so any index 0..Length-1 can be picked. A
		// terminal is chosen even when the prefab list is empty.
		var terminal = terminals [UnityEngine.Random.Range (0, terminals.Length)];
		if(PowerupPrefabs != null && PowerupPrefabs.Count > 0)
		{
			terminal.Used = false;
			terminal.ObjectToInstantiate = PowerupPrefabs [UnityEngine.Random.Range (0, PowerupPrefabs.Count)];
		} else 
		{
			Debug.Log("No powerups in Terminals");
		}
		
	}
}
