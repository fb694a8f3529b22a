/*
 * At start, spawns the hotswitch prefab when the Hotswitch modifier or endless mode is on and no
 * TeleportPower instance exists yet.
 */
using UnityEngine;

public class HotswitchMod : MonoBehaviour
{
	public GameObject HotswitchPrefab;

	private void Start()
	{
		if ((GameplayModifiers.CURRENT.Hotswitch || LevelSetup.IsEndless) && TeleportPower.Instance == null)
		{
			Object.Instantiate(HotswitchPrefab);
		}
	}

	private void Update()
	{
	}
}
