// Stand-in for the GOG Galaxy SDK (Galaxy.Api): a running Galaxy client signed in as the one local user, whose stats
// and achievements are kept for the run; requests are answered at once.
using System.Collections.Generic;

namespace Galaxy.Api
{
    public static class GalaxyInstance
    {
        static readonly IUser user = new IUser();
        static readonly IStats stats = new IStats();

        public static IUser User() { return user; }
        public static IStats Stats() { return stats; }
    }

    public class IUser
    {
        public bool SignedIn() { return true; }
    }

    public class IStats
    {
        readonly Dictionary<string, int> intStats = new Dictionary<string, int>();
        readonly Dictionary<string, float> floatStats = new Dictionary<string, float>();
        readonly Dictionary<string, bool> achievements = new Dictionary<string, bool>();
        public bool Retrieved { get; private set; }

        public void RequestUserStatsAndAchievements() { Retrieved = true; }

        public int GetStatInt(string name) { int v; intStats.TryGetValue(name, out v); return v; }
        public void SetStatInt(string name, int value) { intStats[name] = value; }
        public float GetStatFloat(string name) { float v; floatStats.TryGetValue(name, out v); return v; }
        public void SetStatFloat(string name, float value) { floatStats[name] = value; }

        public void GetAchievement(string name, ref bool unlocked, ref uint unlockTime)
        {
            unlocked = achievements.ContainsKey(name) && achievements[name];
        }

        public void SetAchievement(string name) { achievements[name] = true; }

        // No achievement schema is known here: the display name is the achievement's API name.
        public string GetAchievementDisplayName(string name) { return name; }

        public void StoreStatsAndAchievements() { }
    }
}
