/*
 * One-shot achievement keyed "bullet_to_bullet": Tick reports it once
 * WeaponAchievement.bulletDestroyed is above zero, and ResetAchievement zeroes that counter before
 * forwarding the reset to the platform entry.
 */
using UnityEngine;

public class AchievementBulletToBullet : Achievement
{
    public override uint ID
    {
        get { return 13; }
    }

    public AchievementBulletToBullet()
    {
        key = "bullet_to_bullet";
        apiKey = "ACH_BULLET_SHOT";
        systemAchivement = SystemAchievementManager.Instance[key];
    }

    public override void Tick()
    {
        if (systemAchivement != null && systemAchivement.isCompleted) return;

        if (GameStats.WeaponAchievement.bulletDestroyed > 0)
        {
            Report();
        }
    }

    public override void ResetAchievement()
    {
        GameStats.WeaponAchievement.bulletDestroyed = 0f;
        base.ResetAchievement();
    }
}
