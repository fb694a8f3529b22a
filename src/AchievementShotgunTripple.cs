/*
 * One-shot achievement keyed "shotgun_kill_3": Tick reports it once
 * ShotgunAchievement.GetHighestShotKills returns 3 or more, and skips the check after the platform
 * entry is completed.
 */
using UnityEngine;

public class AchievementShotgunTripple : Achievement
{
    public override uint ID
    {
        get { return 4; }
    }

    public AchievementShotgunTripple()
    {
        key = "shotgun_kill_3";
        apiKey = "ACH_SHOTGUN_SHOOT_3";
        systemAchivement = SystemAchievementManager.Instance[key];
    }

    public override void Tick()
    {
        if (systemAchivement != null && systemAchivement.isCompleted) return;

        if (GameStats.ShotgunAchievement.GetHighestShotKills() > 2)
        {
            Report();
        }
    }
}
