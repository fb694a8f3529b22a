/*
 * Builds a framed chat that types one line, waits, fires five red text punches 0.2 apart, then
 * sends the terminal-in and kill commands; it also sets up a reversed loading tunnel with a 15
 * timeout.
 */
using UnityEngine;

public class IngameTalkingTest : ConsoleScriptBase
{ 	
	void Start()
	{
		var a = new APPscrollconsole();
		a.ShowChatFrames();
		a.AddCustomSkipMessage("ERROR");
		a.AddMyMessage("", "I just wish to go back into the system.");
		a.AddWait(1f);
		for (int i=0;i<5;i++) {
			a.AddWait(0.2f);
			a.AddControlCommand("inter:RedTextPunch");
		}
		a.AddControlCommand("inter:TerminalIn");
		a.AddWait(1f);
		a.AddControlCommand("kill");

		// float.MaxValue as a fade speed makes the chat's fade-out, and below the tunnel's
		// fade-in, as fast as the value allows.
		a.overrideFadeOutSpeed = float.MaxValue;
		a.AddOtherQuit();

		var tun = new AppLoadingTunnel();
		tun.direction = true;
		tun.timeout = 15f;
		tun.overrideFadeInSpeed = float.MaxValue;
	}

	void Update()
	{ 

	}
}
