using Galaxy.Api;
using Xunit;

public class AchievementTests : World
{
    // J31 on GOG: each katana kill report adds one to the progress stat; the report that reaches the max unlocks.
    [Fact]
    public void GogProgressStatCountsToTheUnlock()
    {
        new GogAchievementManager("gog");
        SystemAchievement katana = SystemAchievementManager.Instance["katana_kill_100"];
        int before = GalaxyInstance.Stats().GetStatInt("KatanaKill");
        for (int i = before; i < 99; i++) katana.Report();
        Assert.Equal(99, GalaxyInstance.Stats().GetStatInt("KatanaKill"));
        Assert.False(katana.isCompleted);
        katana.Report();
        Assert.True(katana.isCompleted);
        Assert.Equal(0, GalaxyInstance.Stats().GetStatInt("ACH_KILL_KATANA_100"));
        Assert.Null(SystemAchievementManager.Instance["challenges"]);
    }
}
