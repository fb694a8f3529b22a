using System;
using System.IO;
using System.Reflection;
using Galaxy.Api;
using SHSteam;
using Steamworks;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class AchievementTests : World
{
    // A level scene as the host builds it, on PC: Steam's manager, the achievements found anew for it.
    static KatanaAchievement StartLevel()
    {
        SaveManager.Instance.RecreateStorage(null);
        SHSteamAPI.Init();
        new SteamAchievementManager("steam");
        AchievementManager.GlobalAchievementC = null;
        Scenes.Register();
        SceneManager.LoadNow("BeltatixDarkAlley_P");
        Frames(1);
        return AchievementManager.Instance.KatanaAchievement;
    }

    // J31: katana kills reach Steam's progress stat; after a restart the save and Steam still hold them.
    [Fact]
    public void KatanaKillsReachSteamAndStaySavedAfterARestart()
    {
        KatanaAchievement katana = StartLevel();
        float kills = katana.primaryKill;
        katana.PrimaryKill();
        katana.PrimaryKill();
        Frames(10);
        SaveManager.Instance.Save();
        SaveManager.Instance.RecreateStorage(null);
        SaveManager.Instance.Load();
        new SteamAchievementManager("steam");
        Assert.Equal(kills + 2, Convert.ToSingle(new AchievementSerializer().Stats["KatanaAchievement.primaryKill"]));
        int steam;
        SteamUserStats.GetStat("KatanaKill", out steam);
        Assert.Equal(2, steam);
    }

    // An achievement ticked to completion reports once, unlocks on Steam and leaves the ticked list.
    [Fact]
    public void ThrowKillsTickedToCompletionReportOnce()
    {
        KatanaAchievement katana = StartLevel();
        int reports = 0;
        Action<LogType, string> sink = Debug.Sink;
        Debug.Sink = (type, text) => reports += text == "[achievement] throw_kill_2 reported" ? 1 : 0;
        katana.ThrowKill(5f);
        Frames(10);
        katana.ThrowKill(5f);
        Frames(20);
        Debug.Sink = sink;
        Assert.Equal(1, reports);
        bool unlocked;
        SteamUserStats.GetAchievement("ACH_THROW_KATANA_2", out unlocked);
        Assert.True(unlocked);
        Assert.DoesNotContain(AchievementManager.GlobalAchievementC, a => a is AchievementKatanaThrow);
    }

    // J31 on GOG (the PLATFORM setting): each katana kill report adds one to the progress stat; the report that reaches
    // the max unlocks, and the stored stats hold the unlock.
    [Fact]
    public void GogProgressStatCountsToTheUnlock()
    {
        Environment.SetEnvironmentVariable("PLATFORM", "gog");
        typeof(SystemAchievementManager).GetField("instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        SystemAchievement katana;
        try { katana = SystemAchievementManager.Instance["katana_kill_100"]; }
        finally { Environment.SetEnvironmentVariable("PLATFORM", null); }
        int before = GalaxyInstance.Stats().GetStatInt("KatanaKill");
        for (int i = before; i < 99; i++) katana.Report();
        Assert.Equal(99, GalaxyInstance.Stats().GetStatInt("KatanaKill"));
        Assert.False(katana.isCompleted);
        katana.Report();
        Assert.True(katana.isCompleted);
        Assert.Equal(0, GalaxyInstance.Stats().GetStatInt("ACH_KILL_KATANA_100"));
        Assert.Null(SystemAchievementManager.Instance["challenges"]);
        SystemAchievementManager.Instance.Update();
        Assert.Contains("a ACH_KILL_KATANA_100 1", File.ReadAllLines(Path.Combine(DataPath, "galaxy_userstats.txt")));
    }
}
