/*
 * Gun that appends an action code to AnalProbe before the base firing, and credits each reported
 * kill to the pistol achievement.
 */
using UnityEngine;

public class PistolGun : Gun
{
    protected override void Fire(Ray ray, LayerMask mask, Gun weapon = null)
    {
        AnalProbe.ActionListBuilder.Append("2");
        base.Fire(ray, mask, this);
        return;
    }

    public override void ReportKill(int shotId = -1)
    {
        if (AchievementManager.Instance != null)
        {
            AchievementManager.Instance.PistolAchievement.PrimaryKill();
        }
    }
}
