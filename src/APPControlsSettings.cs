/*
 * Builds the controls settings page, which edits the game's shared SHControlsSettings. It holds
 * language, sensitivity and invert-Y entries, then one key-binding button for each rebindable
 * analog or button mapping in the custom input profile. After the buttons are built, it snapshots
 * the settings and the used-key list. Compare checks the live settings against that snapshot, Undo
 * restores it, and Apply saves the live settings through the game's parser. Key buttons hold a
 * reference back to this page. LockInput can then suppress page keyboard handling while a binding
 * is captured, and RefreshButton re-reads matching buttons.
 */
using System;
using System.Collections.Generic;
using InControl;

public class APPControlsSettings : APPSettings
{
	/// <summary>
	/// Read from the game singleton on every access rather than cached. This page therefore always
	/// edits and compares the live instance.
	/// </summary>
	private SHControlsSettings ControlSettings
	{
		get
		{
			return Assets.Scripts.SHGame.Instance.ControlsSettings;
		}
	}

	public APPControlsSettings() : base("Game Settings", "Controls")
	{
		this.Buttons = new List<SHGUIKeyInputButton>();
		string description = LocalizationAccessHelperExtensions.T("APPControlsSettings.sensitivityLabel.03.SENSITIVITY", Array.Empty<string>());
		string description2 = LocalizationAccessHelperExtensions.T("APPControlsSettings.invertLabel.04.INVERT_CFG", Array.Empty<string>());
		string description3 = LocalizationAccessHelperExtensions.T("APPControlsSettings.languagetLabel.01.LANGUAGE", Array.Empty<string>());
		this.sensitivityDescriptionLocalized = LocalizationAccessHelperExtensions.T("APPControlsSettings.sensitivityDescription.01.MOUSE__GAMEPAD_SENSITIVITY", Array.Empty<string>());
		this.invertDescriptionLocalized = LocalizationAccessHelperExtensions.T("APPControlsSettings.invertDescription.02.INVERT_Y_AXIS", Array.Empty<string>());
		this.languageDescription = LocalizationAccessHelperExtensions.T("APPControlsSettings.03.CHOOSE_GAME_LANGUAGE", Array.Empty<string>());
		// Overwrites the stored language with the enum derived from the current culture code
		// before the language entry is built. The entry therefore starts from the detected
		// language.
		Settings.Instance.CurrentLanguage = LocalizationLanguageSelector.convertCultureCodeToEnum(LocalizationLanguageSelector.GetCultureCode());
		this.AddEnumValue<LocalizationLanguageSelector.AvailableLanguage>("TempLanguage", Settings.Instance.CurrentLanguage, this.languageDescription, description3, null, null, null, null, new string[]
		{
			"NONE"
		});
		this.AddFloatValue("Sensitivity", Settings.Instance.Sensitivity, 0.1f, 0.14f, 1.99f, this.sensitivityDescriptionLocalized, description, null, null, null, null);
		// All three callbacks write the same value. Whichever of them fires, the current invert
		// setting is persisted under the invertMouse save key.
		this.AddBoolValue("Invert", Settings.Instance.Invert, LocalizationAccessHelperExtensions.T("FolderStructure.settings.item.INVERT_Y_AXIS", Array.Empty<string>()), description2, null, null, delegate
		{
			SaveManager.Instance.SetValue("invertMouse", Settings.Instance.Invert);
		}, delegate
		{
			SaveManager.Instance.SetValue("invertMouse", Settings.Instance.Invert);
		}, delegate
		{
			SaveManager.Instance.SetValue("invertMouse", Settings.Instance.Invert);
		});
		this.AddButtonView(new SHGUIcommanderbutton("------------│--------", 'w', null).SetListLink(this).SetData(""));
		// The display name depends on the mapping's source type. A key code uses its first name, a
		// mouse axis uses its axis query, and a mouse button uses its numeric id as text. Any
		// other source falls back to its full type name.
		foreach (InputControlMapping inputControlMapping in this.ControlSettings.customProfileInstance.AnalogMappings)
		{
			string name = inputControlMapping.Source.GetType().ToString();
			if (inputControlMapping.Source.GetType() == typeof(UnityKeyCodeSource))
			{
				name = (inputControlMapping.Source as UnityKeyCodeSource).GetName(0);
			}
			else if (inputControlMapping.Source.GetType() == typeof(UnityMouseAxisSource))
			{
				name = (inputControlMapping.Source as UnityMouseAxisSource).MouseAxisQuery;
			}
			else if (inputControlMapping.Source.GetType() == typeof(UnityMouseButtonSource))
			{
				name = (inputControlMapping.Source as UnityMouseButtonSource).ButtonId.ToString();
			}
			// Only rebindable mappings get a button. The handle serves as both entry id and key,
			// the label is the translated name, and the raw name is passed last.
			if (inputControlMapping.RebindableKey)
			{
				_ = inputControlMapping.MoveKey;
				SHGUIKeyInputButton shguikeyInputButton = this.AddSHGUIKeyInputButton(inputControlMapping.Handle, this.Translate(name), "", inputControlMapping.Handle, null, null, null, null, null, name);
				shguikeyInputButton.SetReference(this);
				this.Buttons.Add(shguikeyInputButton);
			}
		}
		// Same naming and filtering as the analog loop above, applied to button mappings.
		foreach (InputControlMapping inputControlMapping2 in this.ControlSettings.customProfileInstance.ButtonMappings)
		{
			string name2 = inputControlMapping2.Source.GetType().ToString();
			if (inputControlMapping2.Source.GetType() == typeof(UnityKeyCodeSource))
			{
				name2 = (inputControlMapping2.Source as UnityKeyCodeSource).GetName(0);
			}
			else if (inputControlMapping2.Source.GetType() == typeof(UnityMouseAxisSource))
			{
				name2 = (inputControlMapping2.Source as UnityMouseAxisSource).MouseAxisQuery;
			}
			else if (inputControlMapping2.Source.GetType() == typeof(UnityMouseButtonSource))
			{
				name2 = (inputControlMapping2.Source as UnityMouseButtonSource).ButtonId.ToString();
			}
			if (inputControlMapping2.RebindableKey)
			{
				SHGUIKeyInputButton shguikeyInputButton2 = this.AddSHGUIKeyInputButton(inputControlMapping2.Handle, this.Translate(name2), "", inputControlMapping2.Handle, null, null, null, null, null, name2);
				shguikeyInputButton2.SetReference(this);
				this.Buttons.Add(shguikeyInputButton2);
			}
		}
		this.PrepereButtons();
		// The snapshot is taken after every entry and button is created. It captures the state the
		// page opened with, which Compare and Undo rely on.
		this.copy = new SHControlsSettings();
		SettingsParser.Copy<SHControlsSettings>(this.ControlSettings, this.copy);
		// Copied into a new list so later edits to KeyUsed do not change this baseline.
		this.KeyList = new List<string>(this.ControlSettings.KeyUsed);
	}

	/// <summary>
	/// Returns true only when nothing changed. Key order is checked first, and KeyUsed must still
	/// be at least as long as the baseline. Then every field of the settings is compared against
	/// the snapshot.
	/// </summary>
	public override bool Compare()
	{
		for (int i = 0; i < this.KeyList.Count; i++)
		{
			if (this.KeyList[i] != this.ControlSettings.KeyUsed[i])
			{
				return false;
			}
		}
		return SettingsParser.Compare<SHControlsSettings>(Assets.Scripts.SHGame.Instance.ControlsSettings, this.copy);
	}

	public override void Undo()
	{
		SettingsParser.Copy<SHControlsSettings>(this.copy, Assets.Scripts.SHGame.Instance.ControlsSettings);
		// After the snapshot is copied back, LoadSettings re-applies the restored values.
		this.ControlSettings.LoadSettings();
	}

	public override void Apply()
	{
		this.ControlSettings.Save(Assets.Scripts.SHGame.Instance.GetParser());
	}

	/// <summary>
	/// Looks the raw source name up in the translation table. Names without an entry are shown as
	/// they are, for example a mouse button id.
	/// </summary>
	public string Translate(string name)
	{
		string text = "";
		if (this.ControlSettings.Translation.TryGetValue(name, out text))
		{
			return text;
		}
		return name;
	}

	public void LockInput(bool lockInput)
	{
		this.InputLocked = lockInput;
	}

	/// <summary>
	/// Every button whose name equals key is refreshed, so duplicate names all update.
	/// </summary>
	public void RefreshButton(string key)
	{
		for (int i = 0; i < this.Buttons.Count; i++)
		{
			if (this.Buttons[i].GetName() == key)
			{
				this.Buttons[i].GetNewValue();
			}
		}
	}

	public override void ReactToInputKeyboard(SHGUIinput key)
	{
		// While locked, every key is dropped, including esc and navigation the base page would
		// handle.
		if (this.InputLocked)
		{
			return;
		}
		base.ReactToInputKeyboard(key);
	}

	private string sensitivityDescriptionLocalized;

	private string invertDescriptionLocalized;

	private string languageDescription;

	private List<SHGUIKeyInputButton> Buttons;

	private SHControlsSettings copy;

	private List<string> KeyList;

	private bool InputLocked;
}
