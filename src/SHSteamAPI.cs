/*
 * Starts Steam once through Init, then forwards stat and achievement calls to SteamUserStats.
 * While Steam is not running, each of those calls returns false, zero or an empty string. Raise
 * turns three Steam callbacks into SHSteamCallbackData and hands it to every handler registered
 * for that SHSteamCallbackType. Steam only delivers those callbacks when SteamAPI.RunCallbacks is
 * called, which the hidden runner object does once a frame. So the results of RequestCurrentStats
 * or StoreStats arrive on a later frame, never inside the call itself.
 */
using System;
using System.Collections.Generic;
using Steamworks;
using UnityEngine;

namespace SHSteam
{
    /// <summary>
    /// The game's Steam wrapper: starts the Steam client, passes stats and achievements through,
    /// and turns Steam's callbacks (run every frame by a hidden object) into SHSteamCallbackData
    /// for the handlers registered per type.
    /// </summary>
    public static class SHSteamAPI
    {
        /// <summary>
        /// False until SteamAPI.Init succeeds; every wrapper below tests it first, so calls made
        /// before Init, or when Steam is not running, never reach Steamworks.
        /// </summary>
        public static bool Initialized { get; private set; }
        public static ulong GameID { get; private set; }

        static readonly Dictionary<SHSteamCallbackType, List<Action<SHSteamCallbackData>>> handlers = new Dictionary<SHSteamCallbackType, List<Action<SHSteamCallbackData>>>();
        /// <summary>
        /// Holds the Callback objects so they stay referenced for the whole run; a Callback that
        /// gets collected stops delivering its result.
        /// </summary>
        static readonly List<object> steamCallbacks = new List<object>();
        static GameObject runner;

        public static void Init()
        {
            // After one success the Steam setup is skipped, so the callbacks are registered only
            // once; after a failure a later Init tries SteamAPI.Init again.
            if (!Initialized)
            {
                try
                {
                    // An exception here is only logged and leaves Initialized false.
                    Initialized = SteamAPI.Init();
                }
                catch (Exception e)
                {
                    Debug.LogWarning("Steam could not start: " + e.Message);
                }
                // Without Steam the method returns before the runner is made, so no frame calls
                // RunCallbacks.
                if (!Initialized) return;
                GameID = new CGameID(SteamUtils.GetAppID()).m_GameID;
                steamCallbacks.Add(Callback<UserStatsReceived_t>.Create(r => Raise(SHSteamCallbackType.STATS_RECEIVED, r.m_nGameID, r.m_eResult, null, 0, 0)));
                steamCallbacks.Add(Callback<UserStatsStored_t>.Create(r => Raise(SHSteamCallbackType.STATS_STORED, r.m_nGameID, r.m_eResult, null, 0, 0)));
                // This callback carries no result code, so it is always raised as a success, with
                // the achievement's progress passed through.
                steamCallbacks.Add(Callback<UserAchievementStored_t>.Create(r => Raise(SHSteamCallbackType.ACHIEVEMENT_STORED, r.m_nGameID, EResult.k_EResultOK, r.m_rgchAchievementName, r.m_nCurProgress, r.m_nMaxProgress)));
            }
            if (runner == null)
            {
                runner = new GameObject("SHSteamAPI");
                UnityEngine.Object.DontDestroyOnLoad(runner);
                runner.AddComponent<CallbackRunner>();
            }
        }

        /// <summary>
        /// Builds nothing when no handler is registered for the type. A result maps to NO_ERROR
        /// only for k_EResultOK, to INVALID_PARAMETER for k_EResultInvalidParam and to FAIL for any
        /// other; e.g. k_EResultFail gives hasError true, FAIL and the message "k_EResultFail".
        /// </summary>
        static void Raise(SHSteamCallbackType type, ulong game, EResult result, string achievement, uint progress, uint maxProgress)
        {
            List<Action<SHSteamCallbackData>> list;
            if (!handlers.TryGetValue(type, out list)) return;
            SHSteamCallbackData data = new SHSteamCallbackData
            {
                gameID = game,
                hasError = result != EResult.k_EResultOK,
                errorType = result == EResult.k_EResultOK ? SHSteamCallbackErrorType.NO_ERROR : result == EResult.k_EResultInvalidParam ? SHSteamCallbackErrorType.INVALID_PARAMETER : SHSteamCallbackErrorType.FAIL,
                errorMessage = result == EResult.k_EResultOK ? "" : result.ToString(),
                achievementName = achievement,
                achievementCurrentProgress = progress,
                achievementMaxProgress = maxProgress
            };
            // Loops over a copy, so a handler may register another handler for the same type while
            // it runs.
            foreach (Action<SHSteamCallbackData> handler in list.ToArray()) handler(data);
        }

        /// <summary>
        /// Handlers are never removed, and one registered twice runs twice; registering also works
        /// before Init.
        /// </summary>
        public static void RegisterCallback(Action<SHSteamCallbackData> handler, SHSteamCallbackType type)
        {
            List<Action<SHSteamCallbackData>> list;
            if (!handlers.TryGetValue(type, out list)) handlers[type] = list = new List<Action<SHSteamCallbackData>>();
            list.Add(handler);
        }

        /// <summary>
        /// Only starts the request; the outcome reaches handlers later as STATS_RECEIVED.
        /// </summary>
        public static bool RequestCurrentStats()
        {
            return Initialized && SteamUserStats.RequestCurrentStats();
        }

        /// <summary>
        /// Only starts the store; the outcome reaches handlers later as STATS_STORED.
        /// </summary>
        public static bool StoreStats()
        {
            return Initialized && SteamUserStats.StoreStats();
        }

        public static bool GetUserStat(string name, out int value)
        {
            // Set to 0 first so the out value is defined when Steam is not running.
            value = 0;
            return Initialized && SteamUserStats.GetStat(name, out value);
        }

        public static bool SetUserStat(string name, int value)
        {
            return Initialized && SteamUserStats.SetStat(name, value);
        }

        public static bool SetUserStat(string name, float value)
        {
            return Initialized && SteamUserStats.SetStat(name, value);
        }

        public static bool GetAchievementStatus(string name, out bool achieved)
        {
            achieved = false;
            return Initialized && SteamUserStats.GetAchievement(name, out achieved);
        }

        public static bool AchieveAchievement(string name)
        {
            return Initialized && SteamUserStats.SetAchievement(name);
        }

        public static bool ClearAchievement(string name)
        {
            return Initialized && SteamUserStats.ClearAchievement(name);
        }

        public static string GetAchievementDisplayAttribute(string name, string key)
        {
            // Gives an empty string, not null, when Steam is not running.
            return Initialized ? SteamUserStats.GetAchievementDisplayAttribute(name, key) : "";
        }

        class CallbackRunner : MonoBehaviour
        {
            void Update()
            {
                SteamAPI.RunCallbacks();
            }
        }
    }
}
