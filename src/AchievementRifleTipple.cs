/*
 * One-shot achievement keyed "rifle_kill_3": Tick reports it once
 * RifleAchievement.GetHighestShotKills returns 3 or more, and stops checking once the platform
 * entry is completed.
 */
using UnityEngine;

public class AchievementRifleTipple : Achievement
{
    public override uint ID
    {
        get { return 16; }
    }

    public AchievementRifleTipple()
    {
        key = "rifle_kill_3";
        apiKey = "ACH_RIFLE_SHOOT_3";
        systemAchivement = SystemAchievementManager.Instance[key];
    }

    public override void Tick()
    {
        if (systemAchivement != null && systemAchivement.isCompleted) return;

        if (GameStats.RifleAchievement.GetHighestShotKills() > 2)
        {
            Report();
        }
    }
}
