/*
 * Passes stat and achievement calls straight to the GOG Galaxy stats interface, which
 * GalaxyInstance.Stats() fetches afresh on every call. Reads are only meaningful once the request
 * started by RequestUserStatsAndAchievements has finished, which
 * AreUserStatsAndAchievementsRetrieved tells.
 */
using Galaxy.Api;

/// <summary>
/// GOG Galaxy stats and achievements of the signed-in user, read once requested.
/// </summary>
public class StatsAndAchievements
{
    public bool AreUserStatsAndAchievementsRetrieved { get { return GalaxyInstance.Stats().Retrieved; } }

    public void RequestUserStatsAndAchievements() { GalaxyInstance.Stats().RequestUserStatsAndAchievements(); }

    public int GetStatInt(string name) { return GalaxyInstance.Stats().GetStatInt(name); }
    public void SetStatInt(string name, int value) { GalaxyInstance.Stats().SetStatInt(name, value); }
    public float GetStatFloat(string name) { return GalaxyInstance.Stats().GetStatFloat(name); }
    public void SetStatFloat(string name, float value) { GalaxyInstance.Stats().SetStatFloat(name, value); }

    public bool GetAchievement(string name)
    {
        bool unlocked = false;
        uint time = 0;
        // The unlock time is read but dropped; only the flag is returned.
        GalaxyInstance.Stats().GetAchievement(name, ref unlocked, ref time);
        return unlocked;
    }

    public void SetAchievement(string name) { GalaxyInstance.Stats().SetAchievement(name); }

    /// <summary>
    /// Returns the display name shown for the given key, not the key itself.
    /// </summary>
    public string GetAchievementName(string name) { return GalaxyInstance.Stats().GetAchievementDisplayName(name); }
}
