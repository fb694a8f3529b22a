/*
 * Queues a splash view that skips its starting delay, then the next-level view.
 */
using UnityEngine;

public class LevelSummary : MonoBehaviour
{ 
	float delay = 5;

	void Start()
	{
		APPsplash a = new APPsplash();
		a.SetNoDelayAtStart();
		SHGUI.current.AddViewToQueue(a);

		APPnextlevel b = new APPnextlevel("");
		SHGUI.current.AddViewToQueue(b);
	}

	void Update()
	{
		// Uses unscaled time, so the countdown runs even when Time.timeScale is zero.
		delay -= Time.unscaledDeltaTime;
	}
}
