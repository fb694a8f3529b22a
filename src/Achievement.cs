/*
 * Base type for polled achievements: AchievementManager creates one instance per subclass and
 * calls Tick. Subclasses set key in their constructors, and each report, reset and complete call
 * here looks that key up in SystemAchievementManager and forwards to the returned entry.
 */
using UnityEngine;

public class Achievement
{
    public string key;
    public string apiKey;
    public SystemAchievement systemAchivement;
    public bool locallyCompleted;
    protected bool isProgressable;


    public virtual uint ID
    {
        get { return 1337; }
    }

    protected AchievementManager GameStats
    {
        get { return AchievementManager.Instance; }
    }

    public virtual void Tick()
    {

    }

    protected virtual void Report()
    {
        var achievement = SystemAchievementManager.Instance[key];

        achievement.Report();

        // Only this parameterless overload sets the flag, and IsCompleted honours it only for
        // non-progressable achievements.
        locallyCompleted = true;
    }

    protected virtual void Report(float newVal)
    {
        var achievement = SystemAchievementManager.Instance[key];

        achievement.Report(newVal);
    }

    protected virtual void Report(params string[] newVal)
    {
        var achievement = SystemAchievementManager.Instance[key];

        achievement.Report(newVal);
    }


    public virtual bool IsCompleted()
    {
        // True when the platform entry is complete or a one-shot was reported locally. With no
        // entry it is also true, so the manager stops polling it.
        return systemAchivement != null ? systemAchivement.isCompleted || (locallyCompleted && !isProgressable) : systemAchivement == null;
    }

    public virtual void ResetAchievement()
    {
        var achievement = SystemAchievementManager.Instance[key];
        achievement.ResetAchievement();
    }

    public virtual void FillAchievement()
    {
    }

    public virtual void CompleteAchievement()
    {
        var achievement = SystemAchievementManager.Instance[key];

        achievement.CompleteAchievement();
    }
}
