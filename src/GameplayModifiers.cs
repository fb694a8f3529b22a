/*
 * Holds the gameplay modifier flags as public bool fields and exposes them through the static
 * CURRENT instance. Awake sets CURRENT and then fills every public bool field by reflection. With
 * a current challenge, all flags are cleared and only those named by the challenge's ModInfo
 * entries are set. Otherwise each flag is loaded from SaveManager by its field name, defaulting to
 * false. Because the helpers find modifiers by reflecting over bool fields, any public bool added
 * here is saved, listed and counted as a modifier. Static collections hold all challenges, all
 * mods and per-challenge progress keyed by int.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Assets.Scripts.Utilities;
using UnityEngine;

[Assets.Scripts.SHConsoleCommand(Object = "CURRENT")]
public class GameplayModifiers : MonoBehaviour
{
	public static List<ChallengeInfo> AllChallenges = new List<ChallengeInfo>();

	public static ChallengeInfo CurrentChallenge = null;

	public static List<ModInfo> AllMods = new List<ModInfo>();

	public static GameplayModifiers CURRENT;

	public static Dictionary<int, ChallengeProgressInfo> ChallengeProgressData = new Dictionary<int, ChallengeProgressInfo>();

	[Assets.Scripts.SHConsoleCommand]
	public bool FasterEnemyBullets;

	public bool SlowerEnemies;

	public bool FasterEnemies;

	public bool NoTakedowns;

	public bool NoWeaponPickup;

	public bool NoGunPickup;

	public bool OnlyGunPickup;

	public bool MinimalTimeScaleZero;

	public bool MinimalTimeScaleHighr;

	public bool FreeLookaround;

	public bool BulletsOnlyStun;

	public bool EnemiesVisibleOnlyOnMove;

	public bool DoubleStunDoesntKill;

	public bool KillingTakedown;

	public bool KillingThrows;

	public bool NoShooting;

	public bool MoreBullets;

	public bool OnlyOneBullet;

	public bool FasterMovement;

	public bool EightisVision;

	public bool RedVision;

	public bool HotlineVision;

	public bool PrototypeVision;

	public bool LongEnemyStun;

	public bool ShortEnemyStun;

	public bool PlayablePause;

	public bool KatanaOnly;

	public bool WeaponsDontBreakThrow;

	public bool Doge;

	public bool BigHead;

	public bool Chibi;

	public bool Pumpkins;

	public bool POWER;

	public bool Hotswitch;

	public bool RealTimeTimers;

	public bool displayTimers;

	public bool noSlomoJump;

	public bool noRestarts;

	private void Awake()
	{
		CURRENT = this;
		if (Application.isEditor)
		{
			// Only in the editor is save data loaded here, before the saved flag values are read
			// below.
			SaveManager.Instance.Load();
		}
		FieldInfo[] fields = typeof(GameplayModifiers).GetFields();
		IEnumerable<FieldInfo> enumerable = fields.ToList().Where((FieldInfo m) => m.FieldType == typeof(bool));
		if (CurrentChallenge != null)
		{
			IList<FieldInfo> list = enumerable as IList<FieldInfo> ?? enumerable.ToList();
			for (int i = 0; i < list.Count; i++)
			{
				list[i].SetValue(this, false);
			}
			for (int j = 0; j < CurrentChallenge.ModFields.Count; j++)
			{
				ModInfo m = CurrentChallenge.ModFields[j];
				// First throws if no bool field has the mod's name, so every challenge mod field
				// must match a flag on this class by name.
				list.First((FieldInfo m1) => m1.Name == m.Mod.Name).SetValue(this, true);
			}
			return;
		}
		for (int k = 0; k < fields.Length; k++)
		{
			if (fields[k].FieldType == typeof(bool))
			{
				fields[k].SetValue(this, (bool)SaveManager.Instance.GetValue(fields[k].Name, false));
			}
		}
	}

	public void ShowActiveMods(bool withInteraction = false)
	{
		string activeModifiersString = GetActiveModifiersString();
		if (activeModifiersString != "")
		{
			// The text is lowercased, and a delegate is queued to clear it 3 seconds later.
			TextManager.SetUptitle(("modifiers active: " + activeModifiersString + (withInteraction ? ".\nPress F1 to for modifier console" : "")).ToLower(), true, !withInteraction, true);
			DelayedInvokeMarshal.Instance.Enqueue(delegate
			{
				TextManager.SetUptitle("", true, false, true);
			}, 3f, true);
		}
	}

	private string GetActiveModifiersString()
	{
		FieldInfo[] fields = typeof(GameplayModifiers).GetFields();
		string text = "";
		for (int i = 0; i < fields.Length; i++)
		{
			// The values are read from CURRENT rather than from this instance.
			if (fields[i].FieldType == typeof(bool) && (bool)fields[i].GetValue(CURRENT))
			{
				if (text != "")
				{
					text += ", ";
				}
				// The regex inserts a space before an uppercase letter that follows a lowercase
				// letter or that starts a capitalized word, though not at the start of the string.
				// For example, FasterEnemyBullets becomes "Faster Enemy Bullets", while POWER has
				// no lowercase letters and stays unchanged.
				text += Regex.Replace(fields[i].Name, "((?<=\\p{Ll})\\p{Lu})|((?!\\A)\\p{Lu}(?>\\p{Ll}))", " $0");
			}
		}
		return text;
	}

	public bool AnyActiveModifires(bool includeHotswitch)
	{
		FieldInfo[] fields = typeof(GameplayModifiers).GetFields();
		for (int i = 0; i < fields.Length; i++)
		{
			if (fields[i].FieldType == typeof(bool))
			{
				bool isActive = (bool)fields[i].GetValue(CURRENT);
				bool isHotswitch = fields[i].Name == "Hotswitch";
				// The result is true for any active flag except Hotswitch when includeHotswitch is
				// false, so if only Hotswitch is on, false(includeHotswitch) returns false.
				if (isActive)
				{
					if (includeHotswitch && isHotswitch)
					{
						return true;
					}
					if (includeHotswitch || !isHotswitch)
					{
						return true;
					}
				}
			}
		}
		return false;
	}

	public bool UntutorialableModsActive()
	{
		// These are the flags that make UntutorialableModsActive return true.
		if (KatanaOnly || NoTakedowns || NoGunPickup || DoubleStunDoesntKill || NoShooting || PlayablePause)
		{
			return true;
		}
		return false;
	}

	public float GetEnemyBulletSpeedModifier()
	{
		if (FasterEnemyBullets)
		{
			// With this flag on, enemy bullets move at 1.75 times their base speed.
			return 1.75f;
		}
		return 1f;
	}

	public static void ResetChallenge()
	{
		// With the challenge cleared, the next Awake loads the flags from save data instead.
		CurrentChallenge = null;
	}
}
