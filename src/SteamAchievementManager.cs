/*
 * Builds Steam achievements from the platform's XML section and keeps their completion flags in
 * step with Steam through callbacks. Only when the API is initialized, the constructor registers
 * handlers for stats received, stats stored and achievement stored, then requests the current
 * stats. The stats-received handler tells each achievement to re-read its completion state. A
 * successful store clears StatChanged, and a store that fails with invalid parameters is handled
 * like a fresh receive, so the flags are refreshed.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using UnityEngine;

public class SteamAchievementManager : SystemAchievementManager
{
    private bool m_bRequestedStats;
    private bool m_bStatsValid;

    public SteamAchievementManager(string system)
        : base(system)
    {
        if (!SHSteam.SHSteamAPI.Initialized) return;

        // Registered before RequestCurrentStats below, whose result comes back through the
        // STATS_RECEIVED handler.
        SHSteam.SHSteamAPI.RegisterCallback(new Action<SHSteam.SHSteamCallbackData>(StatsReceivedCallback), SHSteam.SHSteamCallbackType.STATS_RECEIVED);
        SHSteam.SHSteamAPI.RegisterCallback(new Action<SHSteam.SHSteamCallbackData>(StatsStoredCallback), SHSteam.SHSteamCallbackType.STATS_STORED);
        SHSteam.SHSteamAPI.RegisterCallback(new Action<SHSteam.SHSteamCallbackData>(AchievementStoredCallback), SHSteam.SHSteamCallbackType.ACHIEVEMENT_STORED);

        m_bRequestedStats = false;
        m_bStatsValid = false;
        SHSteam.SHSteamAPI.RequestCurrentStats();
    }

	//-----------------------------------------------------------------------------
	// Purpose: We have stats data from Steam. It is authoritative, so update
	//			our data with those results now.
	//-----------------------------------------------------------------------------
	private void StatsReceivedCallback( SHSteam.SHSteamCallbackData data )
	{
        if (!SHSteam.SHSteamAPI.Initialized) return;

        foreach (KeyValuePair<string, SystemAchievement> kvp in Achievements)
		{
            // Each achievement refreshes itself. SteamAchievement queries Steam only while its
            // stateChanged is set.
            kvp.Value.CheckIfCompleted();
		}
	}

	 private void AchievementStoredCallback( SHSteam.SHSteamCallbackData data )
	{
        // Callbacks for other game IDs are ignored.
        if (SHSteam.SHSteamAPI.GameID != data.gameID)
        {
            return;
        }

        // A max progress of 0 marks a full unlock. Otherwise the data is a progress notice
        // carrying the current and max values.
        if (data.achievementMaxProgress == 0)
        {
            Debug.Log("Achievement '" + data.achievementName + "' unlocked!");
        }
        else
        {
            Debug.Log("Achievement '" + data.achievementName + "' progress callback, ("
              + data.achievementCurrentProgress + "," + data.achievementMaxProgress + ")");
        }
	}

	private void StatsStoredCallback( SHSteam.SHSteamCallbackData data )
	{
        if (SHSteam.SHSteamAPI.GameID != data.gameID)
        {
            return;
        }

        if (data.hasError) {
			// An invalid-parameter failure is logged, its error fields are cleared, and the stats
			// are re-read as if newly received.
			if (data.errorType == SHSteam.SHSteamCallbackErrorType.INVALID_PARAMETER)
			{
				Debug.Log("StoreStats - some failed to validate");
				data.hasError = false;
				data.errorMessage = "";
				data.errorType = SHSteam.SHSteamCallbackErrorType.NO_ERROR;
				StatsReceivedCallback(data);
			}
			else
			{
            Debug.Log("StoreStats - failed, " + data.errorMessage);
			}
        }
        else
        {
            Debug.Log("StoreStats - success");
            // Clearing StatChanged after success marks the pending stats as stored.
            StatChanged = false;
        }
	}


    public override void CreateDirectoryStructure()
    {
        base.CreateDirectoryStructure();

		using(IEnumerator<XElement> xElements = AchievementData.Descendants(platform).Elements().GetEnumerator())
		{
       		while (xElements.MoveNext())
		   {
		        XElement element = xElements.Current;
		   
				string key = element.Attribute("key").Value;
				SteamAchievement achievement = new SteamAchievement(key, element);
		        Achievements.Add(key, achievement);
		   }
		}
   }

	public override void StoreStats()
	{
        if (!SHSteam.SHSteamAPI.Initialized) return;

        SHSteam.SHSteamAPI.StoreStats();
	}

    public override bool SystemReady()
    {
        // Reports ready as soon as the API is initialized, without waiting for stats to arrive.
        return SHSteam.SHSteamAPI.Initialized;
    }
}
