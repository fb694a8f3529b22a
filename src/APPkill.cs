/// <summary>
/// Closes every view: once fully faded in and not fading out, it calls KillAll, or KillAllInstant
/// when isInstant is set, then removes itself instantly.
/// </summary>
public class APPkill : SHGUIview
{
	private bool isInstant;

	public APPkill()
	{
		dontDrawViewsBelow = false;
	}

	public APPkill(bool isInstant)
	{
		this.isInstant = isInstant;
		dontDrawViewsBelow = false;
		overrideFadeInSpeed = float.MaxValue;
	}

	public override void Update()
	{
		if (fade > 0.99f && !fadingOut)
		{
			if (isInstant)
			{
				SHGUI.current.KillAllInstant();
			}
			else
			{
				SHGUI.current.KillAll();
			}
			KillInstant();
		}
		base.Update();
	}
}
