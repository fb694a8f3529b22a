/*
 * Plays the camera effect "BlackMenuIn", creates the view class named by appName through
 * reflection and queues it, then queues the next-level view.
 */
using System;
using UnityEngine;

public class SecretAppTester : ConsoleScriptBase
{
	/// <summary>
	/// Public, so Unity serializes it and it can be changed in the Inspector.
	/// </summary>
	public string appName = "APPsecretchat1";

	void Start()
	{
		Utilities.CameraEffects.CameraEffectsManager.Instance["BlackMenuIn"].Play();

		// Type.GetType returns null for a name it cannot resolve; then no view is created, but the
		// next-level view is still queued.
		Type type = Type.GetType(appName);
		if (type != null) {
			var obj = Activator.CreateInstance(type) as SHGUIview;
			SHGUI.current.AddViewToQueue(obj);
		}

		SHGUI.current.AddViewToQueue(new APPnextlevel(""));
	}
	void Update()
	{

	}
}
