/*
 * Glow effect around a text built from five text particles, one on the text itself and the others
 * one and two text-widths to either side. A plain copy of the text is attached only once the delay
 * has passed. Each setting method forwards its value to every particle and returns this for
 * chaining.
 */
using UnityEngine;
using System.Collections.Generic;

public class SHGUIglowtext : SHGUIview 
{
	public SHGUItext text;
	public List<SHGUItextparticle> particles;

	float delay;
	public SHGUIglowtext(string Text,int X, int Y, char Col,float time, float delay = 0f)
	{
		Init();
		particles = new List<SHGUItextparticle>();
		particles.Add(AddSubView(new SHGUItextparticle(Text,X,Y,Col,time,delay)) as SHGUItextparticle);
		// For "HI" at X=10, the particles sit at 10, 8, 6, 12 and 14.
		particles.Add(AddSubView(new SHGUItextparticle(Text,X-Text.Length,Y,Col,time,delay)) as SHGUItextparticle);
		particles.Add(AddSubView(new SHGUItextparticle(Text,X-Text.Length*2,Y,Col,time,delay)) as SHGUItextparticle);
		particles.Add(AddSubView(new SHGUItextparticle(Text,X+Text.Length,Y,Col,time,delay)) as SHGUItextparticle);
		particles.Add(AddSubView(new SHGUItextparticle(Text,X+Text.Length*2,Y,Col,time,delay)) as SHGUItextparticle);
		text = new SHGUItext(Text,X,Y,Col,false);
		this.delay = delay;
	}

	public override void Update ()
	{
		delay-=Time.unscaledDeltaTime;

		// This holds only on the frame where delay goes from non-negative to negative, so the text
		// is added once. With delay 0, that is the first Update that advances time.
		if (delay<0 && delay+Time.unscaledDeltaTime>=0) 
		{
			AddSubView(text);
		}

		base.Update();
	}

	public SHGUIglowtext SetEffectStartUp(int start)
	{
		for (int i=0;i<particles.Count;i++)
			particles[i].SetEffectStartUp(start);
		return this;
	}

	

	public SHGUIglowtext SetEffectStartDown(int start)
	{
		for (int i=0;i<particles.Count;i++)
			particles[i].SetEffectStartDown(start);
		return this;
	}

	

	public SHGUIglowtext SetEffectSizeUp(int size)
	{
		for (int i=0;i<particles.Count;i++)
			particles[i].SetEffectSizeUp(size);
		return this;
	}

	public SHGUIglowtext SetEffectSizeDown(int size)
	{
		for (int i=0;i<particles.Count;i++)
			particles[i].SetEffectSizeDown(size);
		return this;
	}
	public SHGUIglowtext SetDrawOnlyOnBlack(bool v)
	{
		for (int i=0;i<particles.Count;i++)
			particles[i].SetDrawOnlyOnBlack(v);
		return this;
	}

	public SHGUIglowtext SetHighIntensity()
	{
		return SetIntensity(0.5f);
	}

	public SHGUIglowtext SetIntensity(float v)
	{
		for (int i=0;i<particles.Count;i++)
			particles[i].SetIntensity(v);
		return this;
	}

}
