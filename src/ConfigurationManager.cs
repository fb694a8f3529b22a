/*
 * Keeps one lazily created settings object that is read from and written to a JSON file through
 * SaveManager's storage, and falls back to defaults when the file is missing or unreadable.
 */
using System;
using System.Text;
using UnityEngine;

public class ConfigurationManager {

	public const string fileName = "/config.json";

	public SHConfiguration Config;

	private static ConfigurationManager _configurationManager;

	public static ConfigurationManager Instance {
		get {
			if(_configurationManager == null) {
				_configurationManager = new ConfigurationManager();
			}
			return _configurationManager;
		}
	}

	public ConfigurationManager() {
		// Load leaves Config untouched when it returns false, so a fresh SHConfiguration with the
		// field defaults (60 fps limit, full volumes) takes its place.
		if(!Load()) {
			Config = new SHConfiguration();
		}
	}

	public virtual void Save() {
		string json = JsonSerializer.Serialize(Config);
		SaveManager.Instance.storage.WriteText(fileName, json, Encoding.UTF8);
	}

	public virtual bool Load() {
		ISHStorage storage = SaveManager.Instance.storage;
		if(storage.Exists(fileName)) {
			try {
				string json = storage.ReadText(fileName, Encoding.UTF8);
				Config = JsonSerializer.Deserialize<SHConfiguration>(json);
				return true;
			} catch (Exception ex) {
				Debug.LogWarning("could not load configuration file. " + ex.ToString());
				return false;
			}
		}
		return false;
	}

	public class SHConfiguration {
		public int fps_limit = 60;
		public int speedrun_timer;
		public float MusicVolume = 1.0f;
		public float SFXVolume = 1.0f;
	}
}
