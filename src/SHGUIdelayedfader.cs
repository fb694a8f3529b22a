/*
 * Keeps the view at full fade until delay seconds of unscaled time have passed; until then, Update
 * and FadeUpdate skip their base logic.
 */
using UnityEngine;

public class SHGUIdelayedfader : SHGUIview 
{
	float delay;
	public SHGUIdelayedfader(float delay)
	{
		this.delay = delay;
	}

	public override void Update ()
	{
		fade = 1f;
		delay-=Time.unscaledDeltaTime;

		if (delay>0)	return;

		base.Update ();
	}

	public override void FadeUpdate(float inSpeedMulti = 1.0f, float outSpeedMulti = 1.0f)
	{
		if (delay>0)
		{
			
			return;
		}
		base.FadeUpdate(inSpeedMulti,outSpeedMulti); 
	} 
}
