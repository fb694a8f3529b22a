using UnityEngine;

#if UNITY_XBOXONE
using GalaxyCSharp;
#endif

public class XboxConfigurationManager : ConfigurationManager
{
	public class SHConfiguration
	{
		public const int fps_limit = 60;

		public int speedrun_timer;
		public float MusicVolume = 1f;
		public float SFXVolume = 1f;
	}
	public SHConfiguration Config;

	public XboxConfigurationManager()
	{
		if (!Load())
		{ 
			Config = new SHConfiguration();
		}
	}

	public override bool Load()
	{
		return false;
	}


	public override void Save()
	{
	}


}
