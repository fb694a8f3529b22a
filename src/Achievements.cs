/*
 * Defines one polled rule per achievement. Each constructor sets a local key and a platform key
 * and looks up the matching platform achievement from SystemAchievementManager.Instance. Each Tick
 * reads game state (GameStats, LevelSetup, SaveManager flags, challenge data) and calls Report
 * when its condition holds, or Report(value) for progress-style achievements. Most Ticks stop
 * early once the platform entry says it is completed. Many evaluate only when
 * LevelSetup.CurrentLevelInfo differs from the level seen last, so their scan runs once per level
 * change. Reset and Complete overrides clear or set the game-side flags their condition reads
 * before calling the base.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Linq;

public class AchievementJumpKill : Achievement
{
    public override uint ID
    {
        get { return 10; }
    }

    public AchievementJumpKill()
        : base()
    {
        key = "jump_kill";
        apiKey = "ACH_JUMP_KILL";
        // Tick checks this reference for null before reading isCompleted, so a missing platform
        // entry does not stop the game-side check.
        systemAchivement = SystemAchievementManager.Instance[key];
    }

    public override void Tick()
    {
        if (systemAchivement != null && systemAchivement.isCompleted) return;

        // Any positive counter counts as done. Report is called on every Tick while the counter
        // stays positive, until the platform marks the achievement completed.
        if (GameStats.WeaponAchievement.jumpKills > 0)
        {
            Report();
        }
    }

    public override void ResetAchievement()
    {
        // Zeroing the counter stops Tick from reporting again right after the reset.
        GameStats.WeaponAchievement.jumpKills = 0;
        base.ResetAchievement();
    }
}

public class AchievementEndlessKill : Achievement
{
    int prevValue;
    public override uint ID
    {
        get { return 2; }
    }

    public AchievementEndlessKill()
        : base()
    {
        key = "endlless_kill_1001";
        apiKey = "ACH_KILL_ENDLESS_1001";
        systemAchivement = SystemAchievementManager.Instance[key];
        // Starting from the current count means kills made before this object existed are not
        // reported.
        prevValue = (int)GameStats.WeaponAchievement.endlessKills;
        isProgressable = true;
    }

    public override void Tick()
    {
        if (systemAchivement != null && systemAchivement.isCompleted) return;

        // Reports once per new kill, so an incrementing platform stat advances by the difference.
        // For example, prevValue 5 and endlessKills 8 give three Report calls, after which
        // prevValue becomes 8.
        if (prevValue < (int)GameStats.WeaponAchievement.endlessKills)
        {
            for (int i = 0; i < ((int)GameStats.WeaponAchievement.endlessKills - prevValue); i++)
            {
                Report();
            }
            prevValue = (int)GameStats.WeaponAchievement.endlessKills;
        }
    }

    public override void FillAchievement()
    {
        // Passes 2000 as the threshold. The Steam and GOG implementations set the progress stat to
        // 90% of it, which is 1800.
        SystemAchievementManager.Instance[key].FillAchievement(2000);
    }
}

public class AchievementAllEndless : Achievement
{
    public override uint ID
    {
        get { return 7; }
    }

    public LevelInfo CurrentLevel { get; set; }

    public AchievementAllEndless()
        : base()
    {
        key = "all_endlless";
        apiKey = "ACH_ALL_ENDLLESS";
        systemAchivement = SystemAchievementManager.Instance[key];
    }

    public override void Tick()
    {
        if (systemAchivement != null && systemAchivement.isCompleted) return;

        // The comparison is by reference, so the level scan below runs only when the current level
        // object changes.
        if (CurrentLevel == LevelSetup.CurrentLevelInfo)
        {
            return;
        }
        CurrentLevel = LevelSetup.CurrentLevelInfo;
        for (int i = 0; i < LevelSetup.EndlessLevels.Count; i++)
        {
            LevelInfo curLvl = LevelSetup.EndlessLevels[i];
            // Scenes named "foo" are left out of the check.
            if (curLvl.SceneFileName == "foo") continue;
            // Any locked endless level ends the check without reporting. If every counted level is
            // unlocked, or the list is empty, it reports.
            if (curLvl.endlessInfo.isLocked) return;
        }
        Report();
    }
}

public class AchievementReplayUploaded : Achievement
{
    public override uint ID
    {
        get { return 26; }
    }

    public AchievementReplayUploaded()
        : base()
    {
        key = "replay_uploaded";
        apiKey = "ACH_REPLAY_UPLOADED";
        systemAchivement = SystemAchievementManager.Instance[key];
    }

    public override void Tick()
    {
        if (systemAchivement != null && systemAchivement.isCompleted) return;

        // The saved value is unboxed as bool, so it must be stored as a boolean.
        if ((bool)SaveManager.Instance.GetValue("repleyUploaded", false))
        {
            Report();
        }
    }
}

public class AchievementHalloween : Achievement
{
    public AchievementHalloween()
        : base()
    {
        key = "halloween";
        apiKey = "ACH_REPLAY_UPLOADED";
        systemAchivement = SystemAchievementManager.Instance[key];
    }

    public override void Tick()
    {
        if (systemAchivement != null && systemAchivement.isCompleted) return;

        if ((bool)SaveManager.Instance.GetValue("halloween", false))
        {
            Report();
        }
    }
}

public class AchievementGetBack : Achievement
{
    bool prevValue;
    public override uint ID
    {
        get { return 23; }
    }

    public AchievementGetBack()
        : base()
    {
        key = "get_back_to_system";
        apiKey = "ACH_GET_BACK";
        systemAchivement = SystemAchievementManager.Instance[key];
    }

    public override void Tick()
    {
        if (systemAchivement != null && systemAchivement.isCompleted) return;

        // prevValue starts false, so a saved true reports on the first Tick. After that, any
        // change of the flag between ticks reports, and prevValue always follows the saved value.
        if (prevValue != (bool)SaveManager.Instance.GetValue("displayBetaEnding", false))
        {
            Report();
        }
        prevValue = (bool)SaveManager.Instance.GetValue("displayBetaEnding", false);
    }
}

public class AchievementStandardRED : Achievement
{
    ChallengeInfo challengeInfo;
    public override uint ID
    {
        get { return 21; }
    }

    LevelInfo CurrentLevel;

    public AchievementStandardRED()
        : base()
    {
        key = "red_gt";
        apiKey = "ACH_RED_STANDARD";
        systemAchivement = SystemAchievementManager.Instance[key];
        // The challenge is looked up once here. If no challenge is named "SPEEDRUN", challengeInfo
        // stays null and Tick never reports.
        GetChallenge();
        isProgressable = true;
    }

    public void GetChallenge()
    {
        foreach (ChallengeInfo c in GameplayModifiers.AllChallenges)
        {
            if (c.Name == "SPEEDRUN")
            {
                challengeInfo = c;
                return;
            }
        }
    }

    public override void Tick()
    {
        // Challenge data must be prepared before red-time progress can be read.
        if (!LevelSetup.challengesPrepared) return;

        if (systemAchivement != null && systemAchivement.isCompleted) return;

        if (CurrentLevel == LevelSetup.CurrentLevelInfo)
        {
            return;
        }

        if (challengeInfo == null) return;
        int top, achieved;
        challengeInfo.GetChallengeRedTimesProgress( out top, out achieved);


        // CurrentLevel is recorded before the zero test, so a challenge with no targets is not
        // read again until the level changes.
        CurrentLevel = LevelSetup.CurrentLevelInfo;
        if (top == 0) return;
        // A fraction from 0 to 1 that goes straight to Report(float). For example, 5 of 20 red
        // times gives 0.25.
        float progress = (float)achieved / top;
        Report(progress);
    }
}

public class AchievementRTRED : Achievement
{
    ChallengeInfo challengeInfo;
    public override uint ID
    {
        get { return 8; }
    }

    LevelInfo CurrentLevel;

    public AchievementRTRED()
        : base()
    {
        key = "red_rt";
        apiKey = "ACH_RED_RT";
        systemAchivement = SystemAchievementManager.Instance[key];
        // Same flow as the standard variant, but bound to the challenge named "SPEEDRUNrt".
        GetChallenge();
        isProgressable = true;
    }

    public void GetChallenge()
    {
        foreach (ChallengeInfo c in GameplayModifiers.AllChallenges)
        {
            if (c.Name == "SPEEDRUNrt")
            {
                challengeInfo = c;
                return;
            }
        }
    }

    public override void Tick()
    {
        if (!LevelSetup.challengesPrepared) return;

        if (systemAchivement != null && systemAchivement.isCompleted) return;

        if (CurrentLevel == LevelSetup.CurrentLevelInfo)
        {
            return;
        }

        if (challengeInfo == null) return;
        int top, achieved;
        challengeInfo.GetChallengeRedTimesProgress( out top, out achieved);


        // CurrentLevel is recorded before the zero test, so a top of 0 is skipped until the next
        // level change. Otherwise achieved/top is reported as a 0 to 1 fraction.
        CurrentLevel = LevelSetup.CurrentLevelInfo;
        if (top == 0) return;
        float progress = (float)achieved / top;
        Report(progress);
    }
}


public class AchievementAllSecrets : Achievement
{
    public override uint ID
    {
        get { return 3; }
    }

    public LevelInfo CurrentLevel { get; set; }

    public AchievementAllSecrets()
        : base()
    {
        key = "secrets_found";
        apiKey = "ACH_SECRETS_FOUND";
        systemAchivement = SystemAchievementManager.Instance[key];
    }

    public override void Tick()
    {
        if (systemAchivement != null && systemAchivement.isCompleted) return;

        if (CurrentLevel == LevelSetup.CurrentLevelInfo)
        {
            return;
        }
        CurrentLevel = LevelSetup.CurrentLevelInfo;
        for (int i = 0; i < LevelSetup.Levels.Count; i++)
        {
            LevelInfo curLvl = LevelSetup.Levels[i];
            // Every level, with no exclusions, must have all its secrets found. The first mismatch
            // stops the check without reporting.
            if (curLvl.SecretsFound() != curLvl.Secrets)
                return;
        }
        Report();
    }
}

public class AchievementHallOfFame : Achievement
{
    public override uint ID
    {
        get { return 22; }
    }
    public LevelInfo CurrentLevel { get; set; }

    public AchievementHallOfFame()
        : base()
    {
        key = "hall_of_fame";
        apiKey = "ACH_HALL_OF_FAME";
        systemAchivement = SystemAchievementManager.Instance[key];
    }


    public override void Tick()
    {
        if (systemAchivement != null && systemAchivement.isCompleted) return;

        if (CurrentLevel == LevelSetup.CurrentLevelInfo)
        {
            return;
        }
        CurrentLevel = LevelSetup.CurrentLevelInfo;

        // Only the saved flag decides. The level check just limits how often the flag is read.
        if ((bool)SaveManager.Instance.GetValue("hallOfFame", false))
        {
            Report();
        }
    }

    public override void ResetAchievement()
    {
        // Clears the saved flag in the SaveData table, so the next Tick does not report again
        // straight after the reset.
        SaveManager.Instance.SaveData["hallOfFame"] = false;
        base.ResetAchievement();
    }
}

public class AchievementSUBWAY : Achievement
{
    public override uint ID
    {
        get { return 25; }
    }
    public LevelInfo CurrentLevel { get; set; }

    public AchievementSUBWAY()
        : base()
    {
        key = "subway";
        apiKey = "ACH_SUBWAY";
        systemAchivement = SystemAchievementManager.Instance[key];
    }


    public override void Tick()
    {
        if (systemAchivement != null && systemAchivement.isCompleted) return;

        if (CurrentLevel == LevelSetup.CurrentLevelInfo)
        {
            return;
        }
        CurrentLevel = LevelSetup.CurrentLevelInfo;

        if ((bool)SaveManager.Instance.GetValue("subway", false))
        {
            Report();
        }
    }

    public override void ResetAchievement()
    {
        // Clears the saved flag in the SaveData table, so the next Tick does not report again
        // straight after the reset.
        SaveManager.Instance.SaveData["subway"] = false;
        base.ResetAchievement();
    }
}

public class AchievementHackingRead : Achievement
{
    public override uint ID
    {
        get { return 5; }
    }

    public AchievementHackingRead()
        : base()
    {
        key = "hacking_read";
        apiKey = "ACH_HACKING_READ";
        systemAchivement = SystemAchievementManager.Instance[key];
    }

    public override void Tick()
    {
        if (systemAchivement != null && systemAchivement.isCompleted) return;

        // Evaluates only in the "SHMenu" scene or when no level is loaded.
        if (LevelSetup.CurrentLevelInfo != null && LevelSetup.CurrentLevelInfo.SceneFileName != "SHMenu")
            return;

        if (!(bool)SaveManager.Instance.GetValue("allHackingRead", false)) return;
        Report();
    }

    public override void ResetAchievement()
    {
        SaveManager.Instance.SetValue("allHackingRead", false);
        base.ResetAchievement();
    }

    public override void CompleteAchievement()
    {
        // The flag is set before the base completion, so Tick's own condition also holds
        // afterwards.
        SaveManager.Instance.SetValue("allHackingRead", true);
        base.CompleteAchievement();
    }
}

public class AchievementAPPS : Achievement
{
    List<string> AppsName;

    public override uint ID
    {
        get { return 1; }
    }

    public AchievementAPPS()
        : base()
    {
        key = "all_apps";
        apiKey = "ACH_APPS";
        systemAchivement = SystemAchievementManager.Instance[key];
        AppsName = new List<string>();
        GetAppData();
    }

    /// <summary>
    /// Walks the "FolderStructure" resource recursively. When called with no element, it parses the
    /// resource's text and starts at the root.
    /// </summary>
    void GetAppData(XElement element = null)
    {
        if (element == null)
        {
            element = XDocument.Parse(Resources.Load("FolderStructure").ToString()).Root;
        }
        foreach (var fid in element.Elements())
        {
            // Descends into every child that is not an "item". Separately, it collects any child
            // whose type attribute is "app", so apps are found at any depth. An app element
            // without an appclass attribute throws at Value.
            if (fid.Name.ToString() != "item")
                GetAppData(fid);
            if (fid.Attribute("type") != null && fid.Attribute("type").Value.ToString() == "app")
            {
                AppsName.Add(fid.Attribute("appclass").Value.ToString());
            }
        }
    }

    public override void Tick()
    {
        if (systemAchivement != null && systemAchivement.isCompleted) return;

        // Every collected app needs its "<appclass>unlocked" save flag set to true. If no apps
        // were collected, it reports at once.
        for (int i = 0; i < AppsName.Count; i++)
        {
            string name = AppsName[i];
            if (!(bool)SaveManager.Instance.GetValue(name + "unlocked", false)) return;
        }
        Report();
    }

    public LevelInfo CurrentLevel { get; set; }
    public override void ResetAchievement()
    {
        // Clears every app's unlock flag, so Tick cannot report straight after the reset.
        foreach (string name in AppsName) SaveManager.Instance.SetValue(name + "unlocked", false);
        base.ResetAchievement();
    }
}

public class AchievementGameCompleted : Achievement
{
    LevelInfo CurrentLevel;
    public override uint ID
    {
        get { return 14; }
    }
    public AchievementGameCompleted()
        : base()
    {
        key = "game_completed";
        apiKey = "ACH_GAME_COMPLETED";
        systemAchivement = SystemAchievementManager.Instance[key];
        isProgressable = true;
    }



    public override void Tick()
    {
        if (systemAchivement != null && systemAchivement.isCompleted) return;

        if (CurrentLevel == LevelSetup.CurrentLevelInfo)
        {
            return;
        }
        CurrentLevel = LevelSetup.CurrentLevelInfo;

        // The saved value must be a string naming a level by its unique name. Nothing is reported
        // until one level has been finished.
        string leveltemp = (string)SaveManager.Instance.GetValue("highestfinishedLevel", null);
        if (leveltemp == null)
            return;

        // The finished level's ID is divided by the level count minus two and then clamped to 0 to
        // 1. For example, ID 6 with 14 levels gives 6/12 = 0.5, reported as 50.
        float progress = LevelSetup.GetLevelInfoByUniqueSHName(leveltemp).ID / (float)(LevelSetup.Levels.Count - 2);
        progress = Mathf.Clamp01(progress);
        Report(progress * 100);
    }
}

public class AchievementChallenges : Achievement
{
    LevelInfo CurrentLevel;

    public float progress;

    public override uint ID
    {
        get { return 9; }
    }

    public AchievementChallenges()
        : base()
    {
        key = "challenges";
        systemAchivement = SystemAchievementManager.Instance[key];
        isProgressable = true;
    }

    /// <summary>
    /// Averages each challenge's achieved/top fraction, leaves the average in the progress field
    /// and returns it scaled to 0 to 100. For example, 3/4 and 1/2 give 0.625 in the field and 62.5
    /// as the result. With no challenges, both are 0.
    /// </summary>
    public float GetChallengesProgress()
    {
        progress = 0;
        int top;
        int achieved = 0;
        for (int i = 0; i < GameplayModifiers.AllChallenges.Count; i++)
        {
            GameplayModifiers.AllChallenges[i].GetChallengeProgress(out top, out achieved);
            progress += (achieved / (float)top);
        }

        if (GameplayModifiers.AllChallenges.Count > 0)
        {
            progress /= GameplayModifiers.AllChallenges.Count;
        }
        else progress = 0;
        return progress*100f;
    }

    public override void Tick()
    {
        if (!LevelSetup.challengesPrepared) return;

        if (systemAchivement != null && systemAchivement.isCompleted) return;

        if (CurrentLevel == LevelSetup.CurrentLevelInfo)
        {
            return;
        }

        CurrentLevel = LevelSetup.CurrentLevelInfo;
        GetChallengesProgress();
        GetChallengesProgress();
        // Uses the field rather than the return value. The field holds the 0 to 1 average, so this
        // reports it scaled to 0 to 100, for example 62.5.
        Report(progress * 100);
    }
}

public class AchievementTimeAttack : Achievement
{
    public LevelInfo CurrentLevel { get; set; }
    public float mostKills;

    public AchievementTimeAttack()
        : base()
    {
        key = "time_attack";
        systemAchivement = SystemAchievementManager.Instance[key];
        isProgressable = true;
    }


    public override void Tick()
    {
        if (systemAchivement != null && systemAchivement.isCompleted) return;

        if (CurrentLevel == LevelSetup.CurrentLevelInfo)
        {
            return;
        }
        CurrentLevel = LevelSetup.CurrentLevelInfo;

        mostKills = 0;
        // Kill info is loaded for every endless level, but only TimedLimited levels compete for
        // the best normal score.
        foreach (LevelInfo lvl in LevelSetup.EndlessLevels)
        {
            lvl.LoadLevelKillInfo();
            if (lvl.Mode == EndlessControl.EndlessMode.TimedLimited)
            {
                if (mostKills < lvl.endlessInfo.EndlessKillInfo.normalBest)
                    mostKills = lvl.endlessInfo.EndlessKillInfo.normalBest;
            }
        }
        // Reports the single best score across levels, not a sum. The result is 0 when there are
        // no TimedLimited levels.
        Report(mostKills);
    }
}

public class XboxPresence : Achievement
{
    /// <summary>
    /// Reads the live level on each access instead of caching it.
    /// </summary>
    public LevelInfo CurrentLevel { get { return LevelSetup.CurrentLevelInfo; } }

    public XboxPresence()
        : base()
    {
        key = "rich_presence";
        systemAchivement = SystemAchievementManager.Instance[key];
        isProgressable = true;
    }


    public override void Tick()
    {
        if (systemAchivement != null && systemAchivement.isCompleted) return;
    }

}

public class XboxLeaderbords : Achievement
{
    public XboxLeaderbords()
        : base()
    {
        key = "leaderboard";
        systemAchivement = SystemAchievementManager.Instance[key];
    }


    public override void Tick()
    {
    }
}
