/*
 * Progress achievement over pistol primary kills: each Tick compares the stat with prevValue and
 * calls Report once per difference, so 10 to 12 gives two reports. FillAchievement hands 100 to
 * the platform entry.
 */
using UnityEngine;

public class AchievementPistolKill : Achievement
{
    public override uint ID
    {
        get { return 11; }
    }

    int prevValue;

    public AchievementPistolKill()
    {
        key = "pistol_kill_100";
        apiKey = "ACH_KILL_PISTOL_100";
        systemAchivement = SystemAchievementManager.Instance[key];
        // Starting from the current value skips kills made before construction, and isProgressable
        // makes only platform completion stop polling.
        prevValue = (int)GameStats.PistolAchievement.primaryKill;
        isProgressable = true;
    }

    public override void Tick()
    {
        if (systemAchivement != null && systemAchivement.isCompleted) return;

        if (prevValue < (int)GameStats.PistolAchievement.primaryKill)
        {
            for (int i = 0; i < (int)GameStats.PistolAchievement.primaryKill - prevValue; i++)
            {
                Report();
            }

            prevValue = (int)GameStats.PistolAchievement.primaryKill;
        }
    }

    public override void FillAchievement()
    {
        var achievement = SystemAchievementManager.Instance[key];
        achievement.FillAchievement(100);
    }
}
