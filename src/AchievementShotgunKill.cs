/*
 * Progress achievement over shotgun primary kills: each Tick reports once for each kill added
 * since prevValue, so 20 to 21 gives a single report. FillAchievement passes 100 to the platform
 * entry.
 */
using UnityEngine;

public class AchievementShotgunKill : Achievement
{
    public override uint ID
    {
        get { return 12; }
    }

    int prevValue;

    public AchievementShotgunKill()
    {
        key = "shotgun_kill_100";
        apiKey = "ACH_KILL_SHOTGUN_100";
        systemAchivement = SystemAchievementManager.Instance[key];
        // Starts from the present count so that earlier kills are skipped, while isProgressable
        // leaves completion to the platform entry.
        prevValue = (int)GameStats.ShotgunAchievement.primaryKill;
        isProgressable = true;
    }

    public override void Tick()
    {
        if (systemAchivement != null && systemAchivement.isCompleted) return;

        if (prevValue < (int)GameStats.ShotgunAchievement.primaryKill)
        {
            for (int i = 0; i < (int)GameStats.ShotgunAchievement.primaryKill - prevValue; i++)
            {
                Report();
            }

            prevValue = (int)GameStats.ShotgunAchievement.primaryKill;
        }
    }

    public override void FillAchievement()
    {
        var achievement = SystemAchievementManager.Instance[key];
        achievement.FillAchievement(100);
    }
}
