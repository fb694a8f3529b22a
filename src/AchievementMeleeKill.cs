/*
 * Progress achievement over melee primary kills: each Tick reports once per kill gained since
 * prevValue, so going from 3 to 5 sends two reports before prevValue becomes 5. FillAchievement
 * passes 100 to the platform entry.
 */
using UnityEngine;

public class AchievementMeleeKill : Achievement
{
    public override uint ID
    {
        get { return 6; }
    }

    int prevValue;

    public AchievementMeleeKill()
    {
        key = "melee_kill_100";
        apiKey = "ACH_KILL_MELEE_100";
        systemAchivement = SystemAchievementManager.Instance[key];
        // Starts from the current count so that earlier kills are not reported, and isProgressable
        // leaves completion to the platform state.
        prevValue = (int)GameStats.MeleeAchievement.primaryKill;
        isProgressable = true;
    }

    public override void Tick()
    {
        if (systemAchivement != null && systemAchivement.isCompleted) return;

        if (prevValue < (int)GameStats.MeleeAchievement.primaryKill)
        {
            for (int i = 0; i < (int)GameStats.MeleeAchievement.primaryKill - prevValue; i++)
            {
                Report();
            }

            prevValue = (int)GameStats.MeleeAchievement.primaryKill;
        }
    }

    public override void FillAchievement()
    {
        var achievement = SystemAchievementManager.Instance[key];
        achievement.FillAchievement(100);
    }
}
