/*
 * Works out from saved progress in SaveManager whether an endless-mode entry is locked, and
 * whether the levels it depends on still block it. isLocked is not cached: it runs CheckIfLocked
 * on each read and recurses into linked levels' EndlessInfo. KillInfo holds best results per play
 * style for one level.
 */
using UnityEngine;

public class EndlessInfo
{
	public class KillInfo
	{
		public int normalBest;

		public int hotswitchBest;

		public int modBest;

		/// <summary>
		/// Starts at float.MaxValue, the largest float, rather than zero like the other records.
		/// </summary>
		public float raceToKillBestTime = float.MaxValue;
	}

	public int index;

	public int killsRequired;

	public int killsOnLevelRequired;

	public LevelInfo requirePrevLevel;

	public LevelInfo requiredLevelScore;

	public string requiredLevelName;

	public int endlessScore;

	public bool storyFinishedRequired;

	public KillInfo EndlessKillInfo;

	public bool isLocked
	{
		get
		{
			return CheckIfLocked();
		}
	}

	public bool isPossibleToUnlock
	{
		get
		{
			return PossibleToUnlock();
		}
	}

	/// <summary>
	/// Returns true at the first unmet condition in order. A killsRequired of zero or less skips
	/// the total-kill check; with 50 required and a saved "totalKills" of 49, the entry is locked.
	/// The previous-level check recurses through that level's own isLocked, so each read walks the
	/// whole chain.
	/// </summary>
	private bool CheckIfLocked()
	{
		if (storyFinishedRequired && !(bool)SaveManager.Instance.GetValue("storyFinished", false))
		{
			return true;
		}
		if (killsRequired > 0 && killsRequired > (int)SaveManager.Instance.GetValue("totalKills", 0))
		{
			return true;
		}
		if (requirePrevLevel != null && requirePrevLevel.endlessInfo.isLocked)
		{
			return true;
		}
		if (requiredLevelScore != null && killsOnLevelRequired > (int)SaveManager.Instance.GetValue(requiredLevelScore.SceneFileNameEndlessKillCount, 0))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Looks only at whether linked levels are locked, not at this entry's own kill or story
	/// conditions, so with no links it returns true.
	/// </summary>
	private bool PossibleToUnlock()
	{
		if (requirePrevLevel != null && requirePrevLevel.endlessInfo != null && requirePrevLevel.endlessInfo.isLocked)
		{
			return false;
		}
		if (requiredLevelScore != null && requiredLevelScore.endlessInfo != null && requiredLevelScore.endlessInfo.isLocked)
		{
			return false;
		}
		return true;
	}
}
