/*
 * Base page for a settings folder. The constructor snapshots the global Settings into prevSettings
 * and adds an up-folder entry as button 0. Subclasses then add value buttons through the Add
 * helpers and override Compare, Undo and Apply for state the snapshot does not cover. On leaving,
 * by Esc or the up-folder entry, an unchanged page simply pops. Otherwise a yes/no prompt either
 * applies, saves and commits TempLanguage, reloading the PCFirst scene when shouldRestart is set,
 * or undoes, reverts to the snapshot and resets TempLanguage.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts;
using InControl;
using UnityEngine;
using UnityEngine.SceneManagement;

public class APPSettings : SHGUIcommanderview
{
	protected List<SHGUISettingsButton> settings;

	protected List<SHGUItext> settingsButtons;

	/// <summary>
	/// Position of the highlighted entry in buttons. Entry 0 is the up-folder button, which
	/// keyboard up and mouse hover never activate, and left/right never change.
	/// </summary>
	protected int index;

	/// <summary>
	/// When true, confirming unsaved changes reloads the PCFirst scene with GoToSettings set,
	/// instead of killing this page.
	/// </summary>
	protected bool shouldRestart;

	private int left;

	private int width;

	private SHGUIview clock;

	private SHGUItext pathView;

	private Settings prevSettings;

	public APPSettings(string name, string folderName)
	{
		// For example, folderName "video" appends "SETTINGS\VIDEO\" to the inherited path.
		base.path += "SETTINGS\\" + folderName.ToUpper() + "\\";
		// This snapshot is the baseline for the change check on exit and the target of
		// RevertChanges on "No".
		Settings.Instance.Clone(ref prevSettings);
		shouldRestart = false;
		AddButtonView(new SHGUIcommanderbutton("/..         │" + LocalizationAccessHelperExtensions.T("MENU_UPFOL8CHARS"), 'w', delegate
		{
			// Leaving quietly needs both the global settings and the subclass's own Compare to
			// report no change.
			if (Settings.Instance.Compare(prevSettings) && Compare())
			{
				SHGUI.current.PopView();
				return;
			}
			SHGUIview sHGUIview = new SHGUIview();
			sHGUIview.dontDrawViewsBelow = false;
			SHGUIchoice sHGUIchoice = new SHGUIchoice(LocalizationAccessHelperExtensions.T("APPSettings.01.WOULD_YOU_LIKE_TO_APPLY_UNSAVED"), 32, 10);
			sHGUIchoice.SetOnYes(delegate
			{
				// Apply runs before both saves so subclass changes are included. SaveSettigs runs
				// again at the end because the language may be reassigned after the first save.
				Apply();
				SHGame.Instance.SaveSettings();
				Settings.Instance.SaveSettigs();
				if (shouldRestart)
				{
					Settings.GoToSettings = true;
					SceneManager.LoadSceneAsync("PCFirst");
					if (Settings.Instance.CurrentLanguage != Settings.Instance.TempLanguage)
					{
						Settings.Instance.CurrentLanguage = Settings.Instance.TempLanguage;
					}
				}
				else
				{
					if (Settings.Instance.CurrentLanguage != Settings.Instance.TempLanguage)
					{
						Settings.Instance.CurrentLanguage = Settings.Instance.TempLanguage;
					}
					Kill();
					sHGUIview.Kill();
				}
				Settings.Instance.SaveSettigs();
			});
			sHGUIchoice.SetOnNo(delegate
			{
				// Undo runs before RevertChanges, so subclass state is rolled back while
				// prevSettings still holds the original values.
				Undo();
				Settings.Instance.RevertChanges(prevSettings);
				Settings.Instance.TempLanguage = Settings.Instance.CurrentLanguage;
				sHGUIview.Kill();
				Kill();
			});
			sHGUIview.AddSubView(sHGUIchoice);
			SHGUI.current.AddViewOnTop(sHGUIview);
		}).SetListLink(this).SetData(LocalizationAccessHelperExtensions.T("piOsMenu.directory.01.DIRECTORY") + " " + LocalizationAccessHelperExtensions.T("piOsMenu.goUp.02.GO_UP")));
		settings = new List<SHGUISettingsButton>();
		settingsButtons = new List<SHGUItext>();
		// Cleared on each page open, so a later save can be detected through this flag.
		SHGame.Instance.SettingsSaved = false;
	}

	public string ChangeNameToMenuName(string name)
	{
		// Pads names to a 12-character column and closes it with a bar. For example, "Volume" gets
		// six spaces and then "│", and a name of 12 or more characters only gets the bar.
		while (name.Length < 12)
		{
			name += " ";
		}
		name += "│";
		return name;
	}

	protected void PrepereButtons()
	{
		index = 0;
	}

	public SHGUIFloatButton AddFloatValue(string fieldName, float savedValue, float step, float min, float max, string description, string displayName = null, Action activate = null, Action deactivate = null, Action increment = null, Action decrement = null)
	{
		displayName = ChangeNameToMenuName(displayName);
		SHGUIFloatButton sHGUIFloatButton = new SHGUIFloatButton(fieldName, savedValue, step, min, max, displayName, activate, deactivate, increment, decrement);
		AddButtonView(sHGUIFloatButton.SetListLink(this).SetData(description));
		return sHGUIFloatButton;
	}

	public SHGUIBoolButton AddBoolValue(string fieldName, bool savedValue, string description, string displayName = null, Action activate = null, Action deactivate = null, Action increment = null, Action decrement = null, Action change = null)
	{
		displayName = ChangeNameToMenuName(displayName);
		SHGUIBoolButton sHGUIBoolButton = new SHGUIBoolButton(fieldName, savedValue, displayName, activate, deactivate, increment, decrement, change);
		AddButtonView(sHGUIBoolButton.SetListLink(this).SetData(description));
		return sHGUIBoolButton;
	}

	public SHGUIEnumButton<T> AddEnumValue<T>(string fieldName, T savedValue, string description, string displayName = null, Action activate = null, Action deactivate = null, Action increment = null, Action decrement = null, params string[] hidden) where T : struct, IComparable, IConvertible, IFormattable
	{
		displayName = ChangeNameToMenuName(displayName);
		SHGUIEnumButton<T> sHGUIEnumButton = new SHGUIEnumButton<T>(fieldName, savedValue, displayName, activate, deactivate, increment, decrement, hidden);
		AddButtonView(sHGUIEnumButton.SetListLink(this).SetData(description));
		return sHGUIEnumButton;
	}

	public SHGUIKeyInputButton AddSHGUIKeyInputButton(string fieldName, string savedValue, string description, string displayName = null, Action activate = null, Action deactivate = null, Action increment = null, Action decrement = null, Type settingsType = null, string originalName = null)
	{
		// The key input button receives both the padded label and the raw displayName, plus
		// originalName.
		SHGUIKeyInputButton sHGUIKeyInputButton = new SHGUIKeyInputButton(fieldName, savedValue, ChangeNameToMenuName(displayName), activate, deactivate, increment, decrement, null, settingsType, displayName, originalName);
		AddButtonView(sHGUIKeyInputButton.SetListLink(this).SetData(description));
		return sHGUIKeyInputButton;
	}

	/// <summary>
	/// Hooks for subclasses. The defaults report no changes and do nothing, so a page relying only
	/// on Settings needs no overrides.
	/// </summary>
	public virtual bool Compare()
	{
		return true;
	}

	public virtual void Undo()
	{
	}

	public virtual void Apply()
	{
	}

	public override void ReactToInputKeyboard(SHGUIinput key)
	{
		if (key == SHGUIinput.esc)
		{
			if (Settings.Instance.Compare(prevSettings) && Compare())
			{
				SHGUI.current.PopView();
			}
			else
			{
				// The current button is deactivated before the prompt opens, so it stops reacting
				// while the choice view sits on top.
				buttons[index].Deactiavate();
				SHGUIview sHGUIview = new SHGUIview();
				sHGUIview.dontDrawViewsBelow = false;
				SHGUIchoice sHGUIchoice = new SHGUIchoice(LocalizationAccessHelperExtensions.T("APPSettings.01.WOULD_YOU_LIKE_TO_APPLY_UNSAVED"), 32, 10);
				sHGUIchoice.SetOnYes(delegate
				{
					Apply();
					SHGame.Instance.SaveSettings();
					Settings.Instance.SaveSettigs();
					if (shouldRestart)
					{
						// The language is committed both before and after requesting the scene
						// load. The second check only acts if something reset it in between.
						if (Settings.Instance.CurrentLanguage != Settings.Instance.TempLanguage)
						{
							Settings.Instance.CurrentLanguage = Settings.Instance.TempLanguage;
						}
						Settings.GoToSettings = true;
						SceneManager.LoadSceneAsync("PCFirst");
						if (Settings.Instance.CurrentLanguage != Settings.Instance.TempLanguage)
						{
							Settings.Instance.CurrentLanguage = Settings.Instance.TempLanguage;
						}
					}
					else
					{
						if (Settings.Instance.CurrentLanguage != Settings.Instance.TempLanguage)
						{
							Settings.Instance.CurrentLanguage = Settings.Instance.TempLanguage;
						}
						Kill();
						sHGUIview.Kill();
					}
					Settings.Instance.SaveSettigs();
				});
				sHGUIchoice.SetOnNo(delegate
				{
					Undo();
					Settings.Instance.RevertChanges(prevSettings);
					Settings.Instance.TempLanguage = Settings.Instance.CurrentLanguage;
					sHGUIview.Kill();
					Kill();
				});
				sHGUIview.AddSubView(sHGUIchoice);
				SHGUI.current.AddViewOnTop(sHGUIview);
			}
		}
		if (key == SHGUIinput.enter)
		{
			// Enter always goes to the highlighted button, including the up-folder entry at index
			// 0.
			buttons[index].OnChange();
		}
		if (key == SHGUIinput.up)
		{
			buttons[index].Deactiavate();
			buttons[index].highlighted = false;
			index--;
			// Clamping keeps index within the list, so up at the top or down at the bottom stays
			// on the same entry.
			index = Mathf.Clamp(index, 0, buttons.Count - 1);
			// Buttons whose prefix contains "Apply" are highlighted but not activated.
			if (index != 0 && !buttons[index].prefix.Contains("Apply"))
			{
				buttons[index].Activate();
			}
			buttons[index].highlighted = true;
		}
		else if (key == SHGUIinput.down)
		{
			buttons[index].Deactiavate();
			buttons[index].highlighted = false;
			index++;
			index = Mathf.Clamp(index, 0, buttons.Count - 1);
			if (!buttons[index].prefix.Contains("Apply"))
			{
				buttons[index].Activate();
			}
			buttons[index].highlighted = true;
		}
		// After each value change, GlobalShaderValueControl.publicUpdate is called so shader
		// values reflect the new setting.
		if (key == SHGUIinput.left && index != 0)
		{
			buttons[index].Decrement();
			GlobalShaderValueControl.Instance.publicUpdate();
		}
		else if (key == SHGUIinput.right && index != 0)
		{
			buttons[index].Increment();
			GlobalShaderValueControl.Instance.publicUpdate();
		}
		// Esc is handled fully above and not forwarded, so the base view never closes the page
		// itself.
		if (key != SHGUIinput.esc)
		{
			base.ReactToInputKeyboard(key);
		}
	}

	public override void ReactToInputMouse(int x, int y, bool clicked, SHGUIinput scroll)
	{
		if (!fadingOut && interactable)
		{
			// Clicks reach the base view only on row 1. On any other row the base sees only hover
			// and scroll.
			if (y != 1)
			{
				base.ReactToInputMouse(x, y, false, scroll);
			}
			else
			{
				base.ReactToInputMouse(x, y, clicked, scroll);
			}
			for (int i = 0; i < buttons.Count; i++)
			{
				// A button counts as hit on its own row within 21 columns starting at its x,
				// unless it is hidden.
				if (buttons[i].y != y || x < buttons[i].x || x >= buttons[i].x + 21 || buttons[i].hidden)
				{
					continue;
				}
				if (i != index)
				{
					buttons[index].Deactiavate();
					index = i;
					if (i != 0)
					{
						buttons[index].Activate();
					}
				}
				if (!clicked)
				{
					continue;
				}
				// A bool button always decrements when clicked. For other buttons, column 17
				// decrements and column 24 increments.
				if (x == 17 || buttons[index].GetType() == typeof(SHGUIBoolButton))
				{
					buttons[index].Decrement();
				}
				else if (x == 24 || buttons[index].GetType() == typeof(SHGUIBoolButton))
				{
					buttons[index].Increment();
				}
			}
		}
	}

	public override void Kill()
	{
		// The active button is deactivated before the view is torn down.
		buttons[index].Deactiavate();
		base.Kill();
	}
}
