/*
 * Flashes the screen glow through the standard camera's GlowEffect, using one static instance that
 * is set in Awake. Hit sets the peak tint from the given power and records the real time. Update
 * then fades the tint linearly to zero over half a second and finally clears it.
 */
using UnityEngine;

public class GlowHitter : MonoBehaviour {

	static GlowHitter THIS;
	GlowEffect glowEffect;
	GlowEffect glowEffectOculusLeft;
	GlowEffect glowEffectOculusRight;

	private float LastHit = -1000f;
	private float Duration = 0.5f;
	private float maxglowvalue = 0.2f;
	
	bool animating = false;
	
	void Awake(){
		THIS = this;
	}
	
	// Use this for initialization
	void Start () 
	{	
		LookupEffects();
	}

    static void LookupEffects()
    {
        try
        {
            // A missing manager or camera leaves glowEffect null, and SetGlowEffectColor retries
            // the lookup on each call while it stays null.
            Camera standardCamera = null;
            if (CameraManager.Instance.StandardCamera != null)
            {
                standardCamera = CameraManager.Instance.StandardCamera;
            }
            if (standardCamera != null)
            {
                THIS.glowEffect = standardCamera.GetComponent<GlowEffect>();
            }
        }
        catch (System.NullReferenceException)
        {
            THIS.glowEffect = null;
        }
    }


    static public void Hit (float power) 
	{
		THIS.animating = true;
		THIS.LastHit = Time.realtimeSinceStartup;
		
		// The peak is 0.4 times power; for example, HitHard (0.2) gives 0.08 in every colour
		// channel and alpha.
		THIS.maxglowvalue = 0.4f*power;
		
		float glow = THIS.maxglowvalue;
		SetGlowEffectColor( new Color(1f*glow,1f*glow,1f*glow,1f*glow) );
	}
	
	static public void HitSoftly()
    {
		Hit(0.1f);
	}
	
	static public void HitVerySoftly()
    {
		Hit(0.05f);
	}
	
	static public void HitHard()
    {
		Hit(0.2f);
	}
	
	static public void HitDieHard()
    {
		Hit(0.5f);
	}

	static public void SetGlowEffectColor(Color c)
	{
		if(THIS.glowEffect == null)
		{
	    	LookupEffects ();
		}
		if (THIS.glowEffect != null) 
		{
			THIS.glowEffect.glowTint = c;
			THIS.glowEffect.enabled = true;
		}
	}
	
	void Update () 
	{

		if(animating)
		{
			if(Time.realtimeSinceStartup - LastHit < Duration)
			{
				float glow = (Time.realtimeSinceStartup - LastHit)/Duration;
				glow = 1f - glow;
				glow *= maxglowvalue;
				
				// During the fade, alpha stays 1 while RGB fall; for example, 0.25 s after
				// HitDieHard, RGB are 0.5 * 0.2 = 0.1.
				SetGlowEffectColor (new Color(1f*glow,1f*glow,1f*glow,1f) );
			}
			else
			{
				animating = false;
				SetGlowEffectColor (new Color(0f,0f,0f,0f));
			}
		}
	
	}
}
