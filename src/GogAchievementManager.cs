/*
 * Builds GOG achievements from the platform's section of the achievement XML and ties readiness to
 * Galaxy sign-in and retrieved stats. The constructor starts the stats request, and SystemReady
 * returns true only once that request has completed.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Galaxy.Api;

public class GogAchievementManager : SystemAchievementManager
{
    public GogAchievementManager(string system)
        : base(system)
    {
        if (!GalaxyManager.Instance.IsSignedIn(true)) return;

        GalaxyManager.Instance.StatsAndAchievements.RequestUserStatsAndAchievements();
    }

    public override void CreateDirectoryStructure()
    {
        base.CreateDirectoryStructure();

        // Each child of every element named after the platform becomes one achievement. The key
        // attribute must exist, and a repeated key throws in Add.
        using (IEnumerator<XElement> xElements = AchievementData.Descendants(platform).Elements().GetEnumerator())
        {
            while (xElements.MoveNext())
            {
                XElement element = xElements.Current;
 
                string key = element.Attribute("key").Value;
                GogAchievement achievement = new GogAchievement(key, element);
                Achievements.Add(key, achievement);
            }
        }
   }

	public override void StoreStats()
	{
        // Calls Galaxy directly, without a sign-in check.
        Galaxy.Api.GalaxyInstance.Stats().StoreStatsAndAchievements();
	}

    public override bool SystemReady()
    {
        return GalaxyManager.Instance.IsSignedIn(true)
            && GalaxyManager.Instance.StatsAndAchievements.AreUserStatsAndAchievementsRetrieved;
    }
}
