// Stand-in for the GOG Galaxy SDK (Galaxy.Api): a running Galaxy client signed in as the one local user, whose stats
// and achievements are kept as Galaxy keeps them: StoreStatsAndAchievements writes them to galaxy_userstats.txt in the
// data folder, RequestUserStatsAndAchievements reads them back; requests are answered at once.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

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

        static string Store { get { return Path.Combine(UnityEngine.Application.persistentDataPath, "galaxy_userstats.txt"); } }

        public void RequestUserStatsAndAchievements()
        {
            intStats.Clear();
            floatStats.Clear();
            achievements.Clear();
            if (File.Exists(Store))
                foreach (string[] f in File.ReadAllLines(Store).Select(l => l.Split(' ')))
                {
                    if (f[0] == "i") intStats[f[1]] = int.Parse(f[2]);
                    else if (f[0] == "f") floatStats[f[1]] = float.Parse(f[2], CultureInfo.InvariantCulture);
                    else achievements[f[1]] = f[2] == "1";
                }
            Retrieved = true;
        }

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

        public void StoreStatsAndAchievements()
        {
            File.WriteAllLines(Store, intStats.Select(p => "i " + p.Key + " " + p.Value)
                .Concat(floatStats.Select(p => "f " + p.Key + " " + p.Value.ToString(CultureInfo.InvariantCulture)))
                .Concat(achievements.Select(p => "a " + p.Key + " " + (p.Value ? 1 : 0))));
        }
    }
}
