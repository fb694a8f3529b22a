/*
 * Shows the inherited carpet pattern and regenerates it once per second of unscaled time, so
 * timeScale does not slow it; Escape, Enter or any mouse click pops the view unless it is already
 * fading out.
 */
using Assets.Scripts.Utilities;
using UnityEngine;

public class APPautocarpets: APPcarpets
{
    float delay = 1;

	public APPautocarpets() {
		APPLABEL.text = "auto-carpet-generator-by-2.71";
	}

	public override void Update()
	{
		base.Update();
		delay -= Time.unscaledDeltaTime;
		if(delay < 0)
		{
			delay = 1;
			RegenerateCarpet();
		}
	}

	public override void ReactToInputKeyboard(SHGUIinput key)
	{
		if(fadingOut)
			return;

		if(key == SHGUIinput.esc)
		{
			SHGUI.current.PopView();
		}
		if(key == SHGUIinput.enter)
		{
			SHGUI.current.PopView();
		}
	}

	public override void ReactToInputMouse(int x, int y, bool clicked, SHGUIinput scroll)
	{
		if(fadingOut)
			return;


		if(clicked)
			SHGUI.current.PopView();

	}
}
