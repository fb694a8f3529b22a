/*
 * Queues a wait for level load, a fade-in, the ASCII filter, a one-second realtime pause, an
 * AutoSinus step and a 1000 wait.
 */
using UnityEngine;

public class piPiramidTeaseFlowControl : LevelTimeline
{
	void Start()
	{
		Init();
		ImplementedAction(() => flow.IsLevelLoaded());
		ExecuteFunction(() => 
		{
			flow.FadeInWithoutHotswitch();
		});
		ExecuteFunction(() => 
		{
			cyberflow.AsciiFilter();
		});
		WaitRealtime(1f);
		ImplementedAction(() => cyberflow.AutoSinus(0.5f, 0.1f, true));
		Wait(1000f);
	}
}
