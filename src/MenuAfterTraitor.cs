/*
 * Queues the hacking-info menu (third argument false), an error message with zero queue skips, and
 * an empty console. It then adds the tunnel transition and the next-level view.
 */
using UnityEngine;

public class MenuAfterTraitor : ConsoleScriptBase
{ 	
	void Start()
	{ 
		var menu = AddMenuWithExploitSuggestion(Exploits.infoHacking.content, 0.1f, false); menu.AddSubView(new SHGUIqueuepop());

		var err = new APPErrorMessage("ERROR").SetQueueSkips(0);
		SHGUI.current.AddViewToQueue(err);
		var c = new APPscrollconsole();
		SHGUI.current.AddViewToQueue(c);

		AddNextNevelWithTunnels();

		SHGUI.current.AddViewToQueue(new APPnextlevel(""));
	}
	void Update()
	{

	}
}
