/*
 * Describes one challenge and counts the player's progress in it across LevelSetup.Levels.
 * GetChallengeProgress sends IDs 7 and 8 to GetChallengeRedTimesProgress. For other IDs it counts
 * eligible levels as the total and counts as finished any level with a saved time for this
 * challenge. The red-times variant also requires a par for a level to count toward the total, and
 * counts a level as finished only when its saved time is at or under that par. Both methods test
 * the saved time separately from the eligibility filter.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class ChallengeInfo
{
	public string Name = "";

	public List<ModInfo> ModFields = new List<ModInfo>();

	public int ID = -1;

	public string GrandPrize = "";

	public string HighestFinishedLevelName = "";

	public int UnlockRequirement = -1;

	public void GetChallengeProgress(out int totalCount, out int finishedCount)
	{
		if (ID == 7 || ID == 8)
		{
			GetChallengeRedTimesProgress(out totalCount, out finishedCount);
			return;
		}
		int challengeId = ID;
		int levelCount = 0;
		int finishedLevelCount = 0;
		for (int i = 0; i < LevelSetup.Levels.Count; i++)
		{
			LevelInfo levelInfo = LevelSetup.Levels[i];
			// A level is eligible unless it is ignored in challenges, is an intermission, or lists
			// this challenge ID as excluded.
			if (!levelInfo.IgnoreInChallenges && !levelInfo.IsIntermission && !levelInfo.ExcludeFromChallenges.Contains(challengeId))
			{
				levelCount++;
			}
			LevelInfo.TimeInfo timeInfo = levelInfo.LoadLevelTime();
			if (timeInfo.challengesTime != null && timeInfo.challengesTime.ContainsKey(challengeId))
			{
				finishedLevelCount++;
			}
		}
		totalCount = levelCount;
		finishedCount = finishedLevelCount;
	}

	public void GetChallengeRedTimesProgress(out int totalCount, out int finishedCount)
	{
		int challengeId = ID;
		int levelCount = 0;
		int finishedLevelCount = 0;
		for (int i = 0; i < LevelSetup.Levels.Count; i++)
		{
			LevelInfo levelInfo = LevelSetup.Levels[i];
			// Besides the usual eligibility checks, a level needs either a par for this challenge
			// or a gameTimePar other than -1.
			if (!levelInfo.IgnoreInChallenges && !levelInfo.ExcludeFromChallenges.Contains(challengeId) && !levelInfo.IsIntermission && (levelInfo.ChallengesTimesPars.ContainsKey(challengeId) || !object.Equals(levelInfo.gameTimePar, -1f)))
			{
				levelCount++;
			}
			if (levelInfo.LoadLevelTime().challengesTime != null && levelInfo.LoadLevelTime().challengesTime.ContainsKey(challengeId))
			{
				float bestTime = levelInfo.LoadLevelTime().challengesTime[challengeId];
				// The par falls back to 0 when the level has neither par, so only a time of 0 or
				// less would count.
				float parTime = 0f;
				if (levelInfo.ChallengesTimesPars.ContainsKey(challengeId))
				{
					parTime = levelInfo.ChallengesTimesPars[challengeId];
				}
				else if (!object.Equals(levelInfo.gameTimePar, -1f))
				{
					parTime = levelInfo.gameTimePar;
				}
				// For example, a best time of 42.5 against a par of 45 counts as finished, while
				// 45.1 does not.
				if (bestTime <= parTime)
				{
					finishedLevelCount++;
				}
			}
		}
		totalCount = levelCount;
		finishedCount = finishedLevelCount;
	}
}
