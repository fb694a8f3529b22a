/*
 * Wraps one GOG Galaxy achievement described by an XML element: an id, an optional progress stat,
 * whether that stat is a float, and an optional integer maxValue. Report either adds one to the
 * progress stat and unlocks when it reaches maxValue, or unlocks directly when there is no stat.
 * Report(float) writes an absolute stat value under the same unlock rule. Each method that writes
 * to Galaxy or refreshes the completion flag first checks sign-in. Completion is cached in
 * isCompleted and is read from Galaxy only when stateChanged is set.
 */
using System;
using System.Xml.Linq;
using UnityEngine;

using Galaxy.Api;

public class GogAchievement : SystemAchievement
{
    public string Id;
    public string ProgressStat;
    public float maxValue;
    public bool floatValue;

    public GogAchievement(string key, XElement xe)
        : base(key)
    {
        Id = xe.Attribute("id").Value;
        if (xe.Attribute("progressStat") != null)
        {
            ProgressStat = xe.Attribute("progressStat").Value;
            // floatValue is read only when progressStat is present, and it is true only for the
            // exact value "y".
            if (xe.Attribute("floatValue") != null)
            {
                if (xe.Attribute("floatValue").Value == "y")
                    floatValue = true;
            }
        }

        if (xe.Attribute("maxValue") != null)
        {
            // Parsed as an int, so a value such as "10.5" throws here.
            maxValue = int.Parse(xe.Attribute("maxValue").Value);
        }

        isCompleted = false;

        // Reads the unlock state at construction. Before sign-in, isCompleted stays false.
        CheckIfCompleted();
    }

	public override void Report()
	{
        Debug.Log("REPORTING:" + Id);
        if (!GalaxyManager.Instance.IsSignedIn(true)) return;
		if (isCompleted) return;


        if (ProgressStat != null)
        {
            float val;
            if (!floatValue)
            {
                int val_i;
                // Reads, increments and writes the stat. For example, a stored 1000 with maxValue
                // 1001 becomes 1001 and unlocks the achievement.
                val = val_i = GalaxyManager.Instance.StatsAndAchievements.GetStatInt(ProgressStat) + 1;
                GalaxyManager.Instance.StatsAndAchievements.SetStatInt(ProgressStat, val_i);
            }
            else
	        {
		        val = GalaxyManager.Instance.StatsAndAchievements.GetStatFloat(ProgressStat);
				GalaxyManager.Instance.StatsAndAchievements.SetStatFloat(ProgressStat, val = val + 1);
                Debug.Log(val);
	        }

            if (!isCompleted)
            {
                // When maxValue is 0 or absent, nothing unlocks here and the stat only grows.
                if (maxValue > 0)
                {
                    if (val >= maxValue)
                    {
                        GalaxyManager.Instance.StatsAndAchievements.SetAchievement(Id);
                    }
                }
            }
        }
        else
        {
			MarkDone();
        }
		CheckIfCompleted();
        base.Report();
	}

	public override void Report(float newVal)
	{
        if (!GalaxyManager.Instance.IsSignedIn(true)) return;
		if (isCompleted) return;

        if (!floatValue)
        {
            // Writes the given value rather than an increment. Int stats truncate, so 12.9 is
            // stored as 12.
            GalaxyManager.Instance.StatsAndAchievements.SetStatInt(ProgressStat, (int)newVal);
        }
        else
        {
            GalaxyManager.Instance.StatsAndAchievements.SetStatFloat(ProgressStat, newVal);
        }


         if (!isCompleted)
        {
            if (maxValue > 0)
            {
                if (newVal >= maxValue)
                {
                    GalaxyManager.Instance.StatsAndAchievements.SetAchievement(Id);
                }
            }
        }

		CheckIfCompleted();
        base.Report();
	}


	public override void CheckIfCompleted()
	{
        if (!GalaxyManager.Instance.IsSignedIn(true)) return;
        if (stateChanged)
        {
            // Galaxy is queried only while stateChanged is set. Otherwise the cached flag stands.
            isCompleted = GalaxyManager.Instance.StatsAndAchievements.GetAchievement(Id);
        }

	}

	public override void MarkDone()
	{
		if (!GalaxyManager.Instance.IsSignedIn(true)) return;
        GalaxyManager.Instance.StatsAndAchievements.SetAchievement(Id);
        base.MarkDone();
	}

	public override string GetDescriptionBefore()
	{
        // Both description methods return the achievement's display name.
        return GalaxyManager.Instance.StatsAndAchievements.GetAchievementName(Id);
    }

	public override string GetDescriptionAfter()
	{
        return GalaxyManager.Instance.StatsAndAchievements.GetAchievementName(Id);
	}

    public override void FillAchievement(int treshold)
    {
        if (ProgressStat != null)
        {
            // Sets the stat to 90% of the threshold, truncated and always as an int. For example,
            // 2000 gives 1800.
            GalaxyManager.Instance.StatsAndAchievements.SetStatInt(ProgressStat, (int)(treshold * 0.9));
        }
        base.FillAchievement(0);
    }

    public override void CompleteAchievement()
	{
        GalaxyManager.Instance.StatsAndAchievements.SetAchievement(Id);
        base.CompleteAchievement();
	}

	public override void ResetAchievement()
	{
        if (ProgressStat != null)
        {
            // Only the progress stat is zeroed here before the base reset runs.
            GalaxyManager.Instance.StatsAndAchievements.SetStatInt(ProgressStat, 0);
        }

        base.ResetAchievement();
    }

}
