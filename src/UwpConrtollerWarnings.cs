/*
 * Keeps one persistent object that watches game controllers: a device that vanishes from
 * InputManager triggers, at most once per second of real time, either a disconnect prompt in the
 * menu scenes or a load of the menu scene, where the prompt is shown after loading. The tracked
 * list is emptied on every scene load and refilled from the current devices.
 */
using InControl;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class UwpConrtollerWarnings : MonoBehaviour
{
	/// <summary>
	/// Real-time moment before which further disconnects are ignored; it is static, so it survives
	/// across scenes.
	/// </summary>
	static float cooldown = 0;
	bool isQuittingToMenu = false;

	private void Awake()
	{
		if(alreadyExists)
		{
			Destroy(gameObject);
		}
		else
		{
			DontDestroyOnLoad(gameObject);
			alreadyExists = true;
		}
	}

	private void OnEnable()
	{
		SceneManager.sceneLoaded += OnLevelLoaded;
	}

	private void OnDisable()
	{
		SceneManager.sceneLoaded -= OnLevelLoaded;
	}

	List<InputDevice> devices = new List<InputDevice>();

	// Make sure this object is persistent.
	static bool alreadyExists;


	void Update()
	{
	}

	void HandleDeviceConnection()
	{
		// Walks backwards so RemoveAt does not skip the next entry.
		for (int i = devices.Count - 1; i >= 0; i--)
		{
			if (!InputManager.Devices.Contains(devices[i]))
			{
				devices.RemoveAt(i);
				if (cooldown < Time.realtimeSinceStartup)
				{
					string name = SceneManager.GetActiveScene().name;
					if(name == "SHMenu" || name == "_SEGWAYSTUB")
					{
						DisplayWarning();
					}
					else
					{
						isQuittingToMenu = true;
						SceneManager.LoadScene("SHMenu");
					}
					
					cooldown = Time.realtimeSinceStartup + 1;
				}
			}
		}

		// The InputManager will also make all the attached game controllers available
		// to all players, so we want to ignore any device we already have in our list.
		foreach (var device in InputManager.Devices)
		{
			if (!devices.Contains(device))
			{
				devices.Add(device);
			}
		}
	}

	void OnLevelLoaded(UnityEngine.SceneManagement.Scene scene, UnityEngine.SceneManagement.LoadSceneMode   mode)
	{
		devices.Clear();

		if (isQuittingToMenu)
		{
			Invoke("DisplayWarning", 1f * Time.timeScale);
			isQuittingToMenu = false;
		}
	}

	void DisplayWarning()
	{
		var popup = new AppPrompt("Controller Disconnected");
		SHGUI.current.AddViewOnTop(popup);

	}

	
}
