/*
 * Progress achievement over rifle primary kills: each Tick reports the growth of the stat since
 * prevValue one unit at a time, so 0 to 3 gives three reports. FillAchievement forwards 100 to the
 * platform entry.
 */
using UnityEngine;

public class AchievementRifleKill : Achievement
{
    public override uint ID
    {
        get { return 17; }
    }

    int prevValue;

    public AchievementRifleKill()
    {
        key = "rifle_kill_100";
        apiKey = "ACH_KILL_RIFLE_100";
        systemAchivement = SystemAchievementManager.Instance[key];
        // Seeded with the current kill count, and isProgressable keeps a local Report from
        // counting as completion.
        prevValue = (int)GameStats.RifleAchievement.primaryKill;
        isProgressable = true;
    }

    public override void Tick()
    {
        if (systemAchivement != null && systemAchivement.isCompleted) return;

        if (prevValue < (int)GameStats.RifleAchievement.primaryKill)
        {
            for (int i = 0; i < (int)GameStats.RifleAchievement.primaryKill - prevValue; i++)
            {
                Report();
            }

            prevValue = (int)GameStats.RifleAchievement.primaryKill;
        }
    }

    public override void FillAchievement()
    {
        var achievement = SystemAchievementManager.Instance[key];
        achievement.FillAchievement(100);
    }
}
