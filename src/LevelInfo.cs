/*
 * Holds one level's settings and par times, and stores its best times, endless kill records and
 * found secrets in SaveManager. Times are saved under SceneFileName plus "levelTime", and kill
 * records under UniqueSHName plus "levelKills". Both are kept as JSON strings. Each load replaces
 * the cached LevelTime or endlessInfo.EndlessKillInfo with what it read.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

public class LevelInfo
{
	public struct TimeInfo
	{
		public float gameTime;

		public float realTime;

		public float hotswitchTime;

		public float modTime;

		public Dictionary<int, float> challengesTime;
	}

	public string SceneFileName = "";

	public string UniqueSHName = "";

	public bool IsIntermission;

	public bool IgnoreInChallenges;

	public bool IsTalking;

	public string[] Tags;

	public int Secrets;

	public List<int> ExcludeFromChallenges = new List<int>();

	public string interapp = "";

	public string AdditionalComponent = "";

	public int ID = -1;

	public string LevelOnRestart = "";

	public string FlowControl = "";

	public string LevelMusic = "";

	public float gameTimePar = -1f;

	public float hotswitchTimePar = -1f;

	public float modTimePar = -1f;

	public float realTimePar = -1f;

	public Dictionary<int, float> ChallengesTimesPars = new Dictionary<int, float>();

	public LevelInfo.TimeInfo LevelTime;

	public EndlessInfo endlessInfo;

	private bool timeChanged = true;

	private bool killsChanged = true;

	public EndlessControl.EndlessMode Mode;

	public bool IsRealTimed;

	public string RawName = "";

	private string sceneFileNameEndlessKillCount;

	public string SceneFileNameEndlessKillCount
	{
		get
		{
			// Built once and then reused, so a later change to SceneFileName does not change the
			// key. For example, "Level1" gives "Level1endlessKillCount".
			if (this.sceneFileNameEndlessKillCount == null)
				this.sceneFileNameEndlessKillCount = this.SceneFileName + "endlessKillCount";
			return this.sceneFileNameEndlessKillCount;
		}
	}

	public LevelInfo()
	{
	}

	/// <summary>
	/// Tags must be non-null, because it is cloned. ExcludeFromChallenges, ChallengesTimesPars,
	/// endlessInfo and the challengesTime dictionary inside LevelTime are shared with the source,
	/// so edits to them show in both objects. RawName, Secrets and the cached kill-count key keep
	/// their defaults.
	/// </summary>
	public LevelInfo(LevelInfo currentLevelInfo)
	{
		this.SceneFileName = currentLevelInfo.SceneFileName;
		this.UniqueSHName = currentLevelInfo.UniqueSHName;
		this.IsIntermission = currentLevelInfo.IsIntermission;
		this.IgnoreInChallenges = currentLevelInfo.IgnoreInChallenges;
		this.ExcludeFromChallenges = currentLevelInfo.ExcludeFromChallenges;
		this.IsTalking = currentLevelInfo.IsTalking;
		this.interapp = currentLevelInfo.interapp;
		this.Tags = (string[])currentLevelInfo.Tags.Clone();
		this.AdditionalComponent = currentLevelInfo.AdditionalComponent;
		this.ID = currentLevelInfo.ID;
		this.LevelOnRestart = currentLevelInfo.LevelOnRestart;
		this.FlowControl = currentLevelInfo.FlowControl;
		this.LevelMusic = currentLevelInfo.LevelMusic;
		this.gameTimePar = currentLevelInfo.gameTimePar;
		this.hotswitchTimePar = currentLevelInfo.hotswitchTimePar;
		this.modTimePar = currentLevelInfo.modTimePar;
		this.realTimePar = currentLevelInfo.realTimePar;
		this.ChallengesTimesPars = currentLevelInfo.ChallengesTimesPars;
		this.LevelTime = currentLevelInfo.LevelTime;
		this.endlessInfo = currentLevelInfo.endlessInfo;
		this.timeChanged = currentLevelInfo.timeChanged;
		this.killsChanged = currentLevelInfo.killsChanged;
		this.Mode = currentLevelInfo.Mode;
		this.IsRealTimed = currentLevelInfo.IsRealTimed;
	}

	/// <summary>
	/// A negative par counts as true. Otherwise the saved time must exist and be lower than par:
	/// with a par of 60, a time of 55 gives true, and no saved time (0) gives false. Each call
	/// reloads from the save and overwrites LevelTime.
	/// </summary>
	public bool ChecIfRedTime()
	{
		if (this.gameTimePar < 0f)
			return true;
		float gameTime = this.LoadLevelTime().gameTime;
		if (gameTime > 0f && gameTimePar > gameTime)
			return true;
		return false;
	}

	public string GetAdditionalObjectOnLevel()
	{
		return this.AdditionalComponent + this.FlowControl;
	}

	public bool HaveLevelTime()
	{
		// Reads the cached LevelTime rather than the save, so it reflects the last load or
		// assignment.
		return gameTimePar > 0f || hotswitchTimePar > 0f || modTimePar > 0f || LevelTime.gameTime > 0f || LevelTime.hotswitchTime > 0f || LevelTime.modTime > 0f;
	}

	public void SaveLevelTime()
	{
		string text = JsonSerializer.Serialize(LevelTime);
		// Overwrites any earlier entry for this scene, whether or not the new times are better.
		SaveManager.Instance.SaveData[this.SceneFileName + "levelTime"] = text;
		this.timeChanged = true;
	}

	/// <summary>
	/// Always leaves challengesTime non-null. With no saved entry, every time is zero.
	/// </summary>
	public LevelInfo.TimeInfo LoadLevelTime()
	{
		object value = SaveManager.Instance.GetValue(this.SceneFileName + "levelTime", null);
		if (value != null)
		{
			LevelInfo.TimeInfo timeInfo = JsonSerializer.Deserialize<LevelInfo.TimeInfo>(value as string);
			// If the stored JSON yields no dictionary, an empty one is put in so callers can index
			// it without null checks.
			if (timeInfo.challengesTime == null)
				timeInfo.challengesTime = new Dictionary<int, float>();
			this.LevelTime = timeInfo;
			return this.LevelTime;
		}
		this.LevelTime = new LevelInfo.TimeInfo
		{
			challengesTime = new Dictionary<int, float>()
		};
		return this.LevelTime;
	}

	private string ReplacerKey(Match match)
	{
		return "\"Key\":" + match.Value[1] + ",";
	}

	private string ReplacerValue(Match match)
	{
		return "\"Value\":" + match.Value;
	}

	public void SaveLevelKillInfo()
	{
		// Needs endlessInfo to be non-null.
		string text = JsonSerializer.Serialize(this.endlessInfo.EndlessKillInfo);
		SaveManager.Instance.SaveData[this.UniqueSHName + "levelKills"] = text;
	}

	public EndlessInfo.KillInfo LoadLevelKillInfo()
	{
		object value = SaveManager.Instance.GetValue(this.UniqueSHName + "levelKills", null);
		if (value != null)
		{
			EndlessInfo.KillInfo endlessKillInfo = JsonSerializer.Deserialize<EndlessInfo.KillInfo>(value as string);
			this.endlessInfo.EndlessKillInfo = endlessKillInfo;
			this.killsChanged = false;
			return this.endlessInfo.EndlessKillInfo;
		}
		// The stored object is the one returned, so edits to the return value are kept.
		this.endlessInfo.EndlessKillInfo = new EndlessInfo.KillInfo();
		this.killsChanged = false;
		return this.endlessInfo.EndlessKillInfo;
	}

	/// <summary>
	/// Checks flags for indices 1 to Secrets. For "Lvl" with Secrets set to 3, it reads
	/// "Lvl1unlocked", "Lvl2unlocked" and "Lvl3unlocked". A Secrets value of zero or less returns
	/// 0.
	/// </summary>
	public int SecretsFound()
	{
		int foundCount = 0;
		for (int i = 0; i < this.Secrets; i++)
		{
			if ((bool)SaveManager.Instance.GetValue(this.SceneFileName + (i + 1) + "unlocked", false))
			{
				foundCount++;
			}
		}
		return foundCount;
	}
}
