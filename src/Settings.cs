/*
 * Keeps one lazily created settings object that is stored as JSON under the "settings" key in
 * SaveManager and loaded from there. Loading also pushes some values into Unity's quality,
 * frame-rate and input state. A settings screen can snapshot the live values with Clone, detect
 * edits with Compare and restore them with RevertChanges. All of these read and write the
 * singleton rather than the object they are called on.
 */
using UnityEngine;

public class Settings
{
	private static Settings instance;

	public static Settings Instance
	{
		get
		{
			// Instance is assigned before LoadSettings runs, so the Settings.Instance reads inside
			// LoadSettings find it non-null instead of recursing; LoadSettings may then swap it
			// for the deserialized object.
			if (Settings.instance == null)
			{
				Settings.instance = new Settings();
				Settings.instance.LoadSettings();
			}
			return Settings.instance;
		}
	}

	public float Gamma = 1f;

	public bool Vsync = true;

	public bool block60FPS = true;

	public bool AAEffect = true;

	public bool ChromaticAberrationEffect = true;

	public SHQuality.SHQualityOption QualitySettings = SHQuality.SHQualityOption.Best;

	public Assets.Scripts.SHQualitySettings.QualityLevelID SavedQualitySettings = Assets.Scripts.SHQualitySettings.QualityLevelID.High;

	public static bool GoToSettings = false;

	public LocalizationLanguageSelector.AvailableLanguage CurrentLanguage;

	public LocalizationLanguageSelector.AvailableLanguage TempLanguage;

	public float Sensitivity = 1f;

	public float MasterVolume = -1f;

	public float AmbientVolume = -1f;

	public float SFXVolume = -1f;

	public bool Invert;

	public bool LockPhysicsFramerate;

	public void SaveSettigs()
	{
		// Serializes the singleton, not this, so calling it on a Clone copy still saves the live
		// values.
		string value = JsonSerializer.Serialize(Settings.instance);
		SaveManager.Instance.SaveData["settings"] = value;
		SaveManager.Instance.Save();
	}

	public void LoadSettings()
	{
		object value = SaveManager.Instance.GetValue("settings", null);
		if (value != null)
		{
			// The deserialized object replaces instance, so `this` and instance can differ from
			// this point on.
			Settings.instance = JsonSerializer.Deserialize<Settings>(value as string);
		}
		// Undef in the loaded data means no quality level was stored: the game's current level and
		// SHQuality's current option are adopted instead of being applied.
		if (Settings.instance.SavedQualitySettings == Assets.Scripts.SHQualitySettings.QualityLevelID.Undef)
		{
			Settings.instance.SavedQualitySettings = Assets.Scripts.SHGame.Instance.QualityLevel.ID;
			Settings.instance.QualitySettings = SHQuality.GetQuality();
		}
		else
		{
			SHQuality.ChangeQuality(Settings.instance.SavedQualitySettings);
		}
		SaveManager.Instance.SetValue("invertMouse", Settings.instance.Invert);
		// Vsync maps to a vSyncCount of 1 or 0; targetFrameRate is only set to 60 when block60FPS
		// is on and is otherwise left as it was.
		UnityEngine.QualitySettings.vSyncCount = ((!Settings.Instance.Vsync) ? 0 : 1);
		if (Settings.Instance.block60FPS)
		{
			UnityEngine.Application.targetFrameRate = 60;
		}
		// After every load TempLanguage starts out equal to CurrentLanguage.
		Settings.instance.TempLanguage = Settings.instance.CurrentLanguage;
	}

	/// <summary>
	/// Replaces the caller's reference with a fresh object filled from the singleton. TempLanguage
	/// is taken from CurrentLanguage, so Compare then matches only while the singleton's
	/// TempLanguage equals its CurrentLanguage.
	/// </summary>
	public void Clone(ref Settings copy)
	{
		copy = new Settings();
		copy.Gamma = Settings.instance.Gamma;
		copy.AAEffect = Settings.instance.AAEffect;
		copy.ChromaticAberrationEffect = Settings.instance.ChromaticAberrationEffect;
		copy.QualitySettings = Settings.instance.QualitySettings;
		copy.SavedQualitySettings = Settings.instance.SavedQualitySettings;
		copy.CurrentLanguage = Settings.instance.CurrentLanguage;
		copy.TempLanguage = Settings.instance.CurrentLanguage;
		copy.Sensitivity = Settings.instance.Sensitivity;
		copy.Invert = Settings.instance.Invert;
		copy.Vsync = Settings.instance.Vsync;
		copy.block60FPS = Settings.instance.block60FPS;
		copy.AmbientVolume = Settings.instance.AmbientVolume;
		copy.MasterVolume = Settings.instance.MasterVolume;
		copy.SFXVolume = Settings.instance.SFXVolume;
		copy.LockPhysicsFramerate = Settings.instance.LockPhysicsFramerate;
	}

	public void RevertChanges(Settings copy)
	{
		// Copies the snapshot back field by field, leaving TempLanguage as it is, then reapplies
		// vsync, quality and the invertMouse value.
		Settings.instance.Gamma = copy.Gamma;
		Settings.instance.AAEffect = copy.AAEffect;
		Settings.instance.ChromaticAberrationEffect = copy.ChromaticAberrationEffect;
		Settings.instance.QualitySettings = copy.QualitySettings;
		Settings.instance.SavedQualitySettings = copy.SavedQualitySettings;
		Settings.instance.CurrentLanguage = copy.CurrentLanguage;
		Settings.instance.Sensitivity = copy.Sensitivity;
		Settings.instance.Invert = copy.Invert;
		Settings.instance.Vsync = copy.Vsync;
		Settings.instance.block60FPS = copy.block60FPS;
		Settings.instance.AmbientVolume = copy.AmbientVolume;
		Settings.instance.MasterVolume = copy.MasterVolume;
		Settings.instance.SFXVolume = copy.SFXVolume;
		Settings.instance.LockPhysicsFramerate = copy.LockPhysicsFramerate;
		UnityEngine.QualitySettings.vSyncCount = ((!Settings.Instance.Vsync) ? 0 : 1);
		// Both overloads run in turn, so the saved quality level is the one applied last.
		SHQuality.ChangeQuality(Settings.instance.QualitySettings);
		SHQuality.ChangeQuality(Settings.instance.SavedQualitySettings);
		SaveManager.Instance.SetValue("invertMouse", Settings.instance.Invert);
	}

	public bool Compare(Settings copy)
	{
		// Floats are compared with exact equality, so any slider change, however small, counts as
		// a difference.
		return copy.Gamma == Settings.instance.Gamma && copy.AAEffect == Settings.instance.AAEffect && copy.ChromaticAberrationEffect == Settings.instance.ChromaticAberrationEffect && copy.QualitySettings == Settings.instance.QualitySettings && copy.SavedQualitySettings == Settings.instance.SavedQualitySettings && copy.CurrentLanguage == Settings.instance.CurrentLanguage && copy.TempLanguage == Settings.instance.TempLanguage && copy.Sensitivity == Settings.instance.Sensitivity && copy.Invert == Settings.instance.Invert && copy.Vsync == Settings.instance.Vsync && copy.block60FPS == Settings.instance.block60FPS && copy.AmbientVolume == Settings.instance.AmbientVolume && copy.MasterVolume == Settings.instance.MasterVolume && copy.SFXVolume == Settings.instance.SFXVolume && copy.LockPhysicsFramerate == Settings.instance.LockPhysicsFramerate;
	}
}
