/*
 * One-shot achievement keyed "throw_kill_2": Tick reports it and logs an error-level message once
 * the static KatanaAchievement.CurrentWeapon shows more than one throw kill, rather than reading
 * the manager's katana component.
 */
using UnityEngine;

public class AchievementKatanaThrow : Achievement
{
    public override uint ID
    {
        get { return 18; }
    }

    public AchievementKatanaThrow()
    {
        key = "throw_kill_2";
        apiKey = "ACH_THROW_KATANA_2";
        systemAchivement = SystemAchievementManager.Instance[key];
    }

    public override void Tick()
    {
        if (systemAchivement != null && systemAchivement.isCompleted) return;

        if (KatanaAchievement.CurrentWeapon.throwKill > 1)
        {
            Debug.LogError("[achievement] throw_kill_2 reported");
            Report();
        }
    }
}
