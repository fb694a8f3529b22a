/*
 * Counts down five seconds of unscaled time, then kills itself. The view draws the first character
 * of the timer's text at cell (5, 5), so 4.37 shows '4'. Input is ignored.
 */
using UnityEngine;

public class AppCountdown : SHGUIappbase
{
	public AppCountdown() : base("countdown", true)
	{
		this.timer = 5f;
	}

	public override void Redraw(int offx, int offy)
	{
		if (this.hidden)
		{
			return;
		}
		base.Redraw(this.x, this.y);
		SHGUI.current.SetPixelFront(this.timer.ToString()[0], 5, 5, 'z');
	}

	public override void ReactToInputKeyboard(SHGUIinput key)
	{
		if (this.fadingOut)
		{
			return;
		}
	}

	public override void ReactToInputMouse(int x, int y, bool clicked, SHGUIinput scroll)
	{
		if (this.fadingOut)
		{
			return;
		}
	}

	public override void Update()
	{
		base.Update();
		this.timer -= Time.unscaledDeltaTime;
		if (this.timer < 0f)
		{
			this.Kill();
		}
	}

	private float timer;
}
