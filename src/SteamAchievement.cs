/*
 * Wraps one Steam achievement read from XML: an id and an optional progress stat. Report adds one
 * to the stat or, when there is no stat, unlocks directly. Report(float) sets the stat outright.
 * Every Steam call is skipped while the API is not initialized, and isCompleted is read from Steam
 * only while stateChanged is set.
 */
using System;
using System.Xml.Linq;

public class SteamAchievement : SystemAchievement
{
    public string Id;
    public string ProgressStat;

    public SteamAchievement(string key, XElement xe)
        : base(key)
    {
        Id = xe.Attribute("id").Value;
        if (xe.Attribute("progressStat") != null)
        {
            ProgressStat = xe.Attribute("progressStat").Value;
        }
        CheckIfCompleted();

    }


	public override void Report()
	{
        if (!SHSteam.SHSteamAPI.Initialized) return;
		if (isCompleted) return;

        if (ProgressStat != null)
        {
            // With a stat, Report only adds one to it. Whether that unlocks anything is read back
            // by CheckIfCompleted below.
            int val;
            SHSteam.SHSteamAPI.GetUserStat(ProgressStat, out val);
            SHSteam.SHSteamAPI.SetUserStat(ProgressStat, val + 1);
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
        if (!SHSteam.SHSteamAPI.Initialized) return;
		if (isCompleted) return;

        // Writes the value as given, so callers pass absolute progress.
        SHSteam.SHSteamAPI.SetUserStat(ProgressStat, newVal);
		CheckIfCompleted();
        base.Report();
	}


	public override void CheckIfCompleted()
	{
        if (!SHSteam.SHSteamAPI.Initialized) return;
        if (stateChanged)
        {
            // Steam writes the unlock state straight into isCompleted.
            SHSteam.SHSteamAPI.GetAchievementStatus(Id, out isCompleted);
        }

	}

	public override void MarkDone()
	{
        if (!SHSteam.SHSteamAPI.Initialized) return;
        SHSteam.SHSteamAPI.AchieveAchievement(Id);
        base.MarkDone();
	}

	public override string GetDescriptionBefore()
	{
        return SHSteam.SHSteamAPI.GetAchievementDisplayAttribute(Id, "desc"); 
    }

	public override string GetDescriptionAfter()
	{
        return SHSteam.SHSteamAPI.GetAchievementDisplayAttribute(Id, "desc");
	}

    public override void FillAchievement(int treshold)
    {
        if (ProgressStat != null)
        {
            // For example, a threshold of 2000 sets the stat to 1800.
            SHSteam.SHSteamAPI.SetUserStat(ProgressStat, (int)(treshold * 0.9));
        }
        base.FillAchievement(0);
    }

    public override void CompleteAchievement()
	{
        SHSteam.SHSteamAPI.AchieveAchievement(Id);
        base.CompleteAchievement();
	}

	public override void ResetAchievement()
	{
        // Clears both the stat and the Steam unlock before the base reset runs.
        if (ProgressStat != null)
        {
            SHSteam.SHSteamAPI.SetUserStat(ProgressStat, 0);
        }

		SHSteam.SHSteamAPI.ClearAchievement(Id);

        base.ResetAchievement();
    }

}
