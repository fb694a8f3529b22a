/*
 * Builds Origin achievements from the platform's XML section. SystemReady always returns false, so
 * this manager never reports itself ready.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;

public class OriginAchievementManager : SystemAchievementManager
{
    public OriginAchievementManager(string system)
        : base(system)
    {
    }

    public override void CreateDirectoryStructure()
    {
        // Clearing first lets the structure be rebuilt without duplicate-key errors in Add.
        Achievements.Clear();
        base.CreateDirectoryStructure();

        using (IEnumerator<XElement> xElements = AchievementData.Descendants(platform).Elements().GetEnumerator())
        {
            while (xElements.MoveNext())
            {
                XElement element = xElements.Current;
 
                string key = element.Attribute("key").Value;
                OriginAchievement achievement = new OriginAchievement(key, element);
                Achievements.Add(key, achievement);
            }
        }
   }

    public override bool SystemReady()
    {
        return false;
    }
}
