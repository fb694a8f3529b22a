/*
 * Shows the splash screen first, then queues the next-level view.
 */
using UnityEngine;

public class Splash : ConsoleScriptBase
{ 
	void Start()
	{ 
		SHGUI.current.AddViewToQueue(new APPsplash());

		SHGUI.current.AddViewToQueue(new APPnextlevel(""));
	}
	void Update()
	{

	}
}
