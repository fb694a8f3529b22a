/*
 * One-shot achievement keyed "katana_to_bullet": Tick reports it once the katana stats hold a
 * positive bulletCut, and ResetAchievement zeroes that stat before forwarding the reset to the
 * platform entry.
 */
using UnityEngine;

public class AchievementBulletCut : Achievement
{
    public override uint ID
    {
        get { return 19; }
    }

    public AchievementBulletCut()
    {
        key = "katana_to_bullet";
        apiKey = "ACH_BULLET_CUT";
        systemAchivement = SystemAchievementManager.Instance[key];
    }

    public override void Tick()
    {
        if (systemAchivement != null && systemAchivement.isCompleted) return;

        if (GameStats.KatanaAchievement.bulletCut > 0)
        {
            Report();
        }
    }

    public override void ResetAchievement()
    {
        GameStats.KatanaAchievement.bulletCut = 0f;
        base.ResetAchievement();
    }
}
