/*
 * Progress achievement over headshot kills: prevValue holds the last headshotKill seen, and each
 * Tick calls Report once per new kill. A rise from 7 to 10 sends three reports and then stores 10.
 * FillAchievement hands 100 to the platform entry.
 */
using UnityEngine;

public class AchievementHeadshots : Achievement
{
    public override uint ID
    {
        get { return 15; }
    }

    int prevValue;

    public AchievementHeadshots()
    {
        key = "headshots_100";
        apiKey = "ACH_HEADSHOTS_100";
        systemAchivement = SystemAchievementManager.Instance[key];
        // Seeded from the current stat so kills made before construction are not reported.
        prevValue = (int)GameStats.WeaponAchievement.headshotKill;
        isProgressable = true;
    }

    public override void Tick()
    {
        if (systemAchivement != null && systemAchivement.isCompleted) return;

        if (prevValue < (int)GameStats.WeaponAchievement.headshotKill)
        {
            for (int i = 0; i < (int)GameStats.WeaponAchievement.headshotKill - prevValue; i++)
            {
                Report();
            }

            prevValue = (int)GameStats.WeaponAchievement.headshotKill;
        }
    }

    public override void FillAchievement()
    {
        var achievement = SystemAchievementManager.Instance[key];
        achievement.FillAchievement(100);
    }
}
