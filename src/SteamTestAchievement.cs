using SHSteam;
using Steamworks;
using System;
using UnityEngine;

/// <summary>
/// Debug panel for testing Steam stats and achievements by hand.
/// </summary>
public class SteamTestAchievement : MonoBehaviour
{
    private CGameID m_GameID;
    private bool m_bRequestedStats;
    private bool m_bStatsValid;
    private int m_KatanaKill = 0;

    protected Callback<UserStatsReceived_t> m_UserStatsReceived;
    protected Callback<UserStatsStored_t> m_UserStatsStored;
    protected Callback<UserAchievementStored_t> m_UserAchievementStored;

    AchievementKatanaKill testAchiv;

    enum Achievement : int
    {
        ACH_KILL_KATANA_20,
        ACH_COMPLETE_GAME,
    };

    Achievement_t[] m_Achievements = new Achievement_t[] {
        new Achievement_t(Achievement.ACH_KILL_KATANA_20, "KILLER", ""),
        new Achievement_t(Achievement.ACH_COMPLETE_GAME, "WINER", ""),
    };

    private void OnEnable()
    {
        // Without Steam, no callbacks or test achievement are created, so Update and OnGUI bail
        // out the same way.
        if (!SHSteamAPI.Initialized) return;

        m_GameID = new CGameID(SteamUtils.GetAppID());

        // Only the stats-received callback is registered; m_UserStatsStored and
        // m_UserAchievementStored stay null.
        m_UserStatsReceived = Callback<UserStatsReceived_t>.Create(OnUserStatsReceived);

        m_bRequestedStats = false;
        m_bStatsValid = false;
        Debug.Log(SteamFriends.GetPersonaName());
        testAchiv = new AchievementKatanaKill();
    }

    private void OnUserStatsReceived(UserStatsReceived_t pCallback)
    {
        if (!SHSteamAPI.Initialized) return;

        // Stats are only readable once Steam reports them received; until then m_KatanaKill keeps
        // its local value.
        var result = SteamUserStats.GetStat("KatanaKill", out m_KatanaKill);
    }

    private class Achievement_t
    {
        public Achievement m_eAchievementID;
        public string m_strName;
        public string m_strDescription;
        public bool m_bAchieved;

        /// <summary>
        /// Creates an Achievement. You must also mirror the data provided here in https://partner.steamgames.com/apps/achievements/yourappid
        /// </summary>
        /// <param name="achievementID">The "API Name Progress Stat" used to uniquely identify the achievement.</param>
        /// <param name="name">The "Display Name" that will be shown to players in game and on the Steam Community.</param>
        /// <param name="desc">The "Description" that will be shown to players in game and on the Steam Community.</param>
        public Achievement_t(Achievement achievementID, string name, string desc)
        {
            m_eAchievementID = achievementID;
            m_strName = name;
            m_strDescription = desc;
            m_bAchieved = false;
        }
    }


    private void Start()
    {
    }
    /// <summary>
    /// Requests current stats until one request succeeds, then runs the achievement manager each
    /// frame.
    /// </summary>
    private void Update()
    {
        if (!SHSteamAPI.Initialized) return;

        // Get Steam user stats data once.
        if (!m_bRequestedStats)
        {
            // Is Steam Initialized?
            if (!SHSteamAPI.Initialized)
            {
                m_bRequestedStats = true;
                return;
            }


            bool bSuccess = SteamUserStats.RequestCurrentStats();
            // This function should only return false if we weren't logged in, and we already checked that.
            // But handle it being false again anyway, just ask again later.
            m_bRequestedStats = bSuccess;
        }

        SystemAchievementManager.Instance.Update();
    }

    void OnGUI()
    {
        if (!SHSteamAPI.Initialized) return;
        // Buttons are stacked 30 pixels apart at a fixed left edge.
        if (GUI.Button(new Rect(50, 10, 150, 30), "Unlock Achievement"))
        {
            // SetAchievement changes only the local state; "Store Stats" must be pressed to upload
            // it.
            SteamUserStats.SetAchievement("ACH_KILL_KATANA_20");
        }
        bool achievement;
        if (GUI.Button(new Rect(50, 40, 150, 30), "Get Achivement"))
        {
            if (SteamUserStats.GetAchievement("ACH_KILL_KATANA_20", out achievement))
            {
                Debug.Log("Achievement name: " + SteamUserStats.GetAchievementDisplayAttribute("ACH_KILL_KATANA_20", "name"));
                Debug.Log("Achievement description: " + SteamUserStats.GetAchievementDisplayAttribute("ACH_KILL_KATANA_20", "desc"));
                Debug.Log("Achievement achieved: " + achievement);
            }
        }
        if (GUI.Button(new Rect(50, 70, 150, 30), "Store Stats"))
        {
            SteamUserStats.StoreStats();
        }
        if (GUI.Button(new Rect(50, 100, 150, 30), "Reset Stats"))
        {
            // Passing true also clears unlocked achievements, not just stats.
            SteamUserStats.ResetAllStats(true);
        }
        if (GUI.Button(new Rect(50, 130, 150, 30), "Add Katana Kill"))
        {
            m_KatanaKill++;
            SteamUserStats.SetStat("KatanaKill", m_KatanaKill);
        }
        if (GUI.Button(new Rect(50, 160, 150, 30), "Remove Katana Kill"))
        {
            // No lower bound, so the stat can go negative.
            m_KatanaKill--;
            SteamUserStats.SetStat("KatanaKill", m_KatanaKill);
        }
        if (GUI.Button(new Rect(50, 190, 150, 30), "System Achievements"))
        {
            SystemAchievementManager.Instance.Update();
        }
        if (GUI.Button(new Rect(50, 220, 150, 30), "Report Katana Kill"))
        {
            testAchiv.Tick();
        }
    }
}
