/*
 * Progress achievement over katana kills, where CurrentValue adds primary and thrown kills (4 + 2
 * = 6). Each Tick reports once for every unit the sum has grown since prevValue, then stores the
 * new sum. FillAchievement passes 100 to the platform entry.
 */
using UnityEngine;

public class AchievementKatanaKill : Achievement
{
    public override uint ID
    {
        get { return 24; }
    }

    int prevValue;

    public AchievementKatanaKill()
    {
        key = "katana_kill_100";
        apiKey = "ACH_KILL_KATANA_100";
        systemAchivement = SystemAchievementManager.Instance[key];
        prevValue = CurrentValue();
        // With isProgressable set, local reports do not count as completion, so only the platform
        // state ends polling.
        isProgressable = true;
    }

    public override void Tick()
    {
        if (systemAchivement != null && systemAchivement.isCompleted) return;

        if (prevValue < CurrentValue())
        {
            for (int i = 0; i < CurrentValue() - prevValue; i++)
            {
                Report();
            }

            prevValue = CurrentValue();
        }
    }

    int CurrentValue()
    {
        return (int)GameStats.KatanaAchievement.primaryKill + (int)GameStats.KatanaAchievement.throwKill;
    }

    public override void FillAchievement()
    {
        var achievement = SystemAchievementManager.Instance[key];
        achievement.FillAchievement(100);
    }
}
