using Assets.Scripts.Utilities;
using UnityEngine;
using Xunit;

// The core services that nearly every part calls, and the delays they run on.
public class CoreTests : World
{
    [Fact] // A marshalled action runs once its delay has passed, in game time or in real time, and not before.
    public void DelayedActionsRunAfterTheirDelayInScaledOrUnscaledTime()
    {
        int scaled = 0, unscaled = 0;
        Time.timeScale = 0.5f;
        DelayedInvokeMarshal.Instance.Enqueue(() => scaled++, 1f, false);
        DelayedInvokeMarshal.Instance.Enqueue(() => unscaled++, 1f);
        Frames(9, 0.1f);
        Assert.Equal(0, unscaled + scaled);
        Frames(2, 0.1f);
        Assert.Equal(1, unscaled);
        Assert.Equal(0, scaled);
        Frames(10, 0.1f);
        Assert.Equal(1, scaled);
        Assert.Equal(1, unscaled);
    }

    [Fact] // J30: the title screen's subtitle comes 4 s in real time after it starts, however slow the game's time runs.
    public void TitleScreenSubtitleComesAfterFourRealSeconds()
    {
        StartFightScene();
        new GameObject("TitleScreen").AddComponent<TitleScreen>();
        Time.timeScale = 0.1f;
        Frames(38, 0.1f);
        Assert.Equal("", TextManager.THIS.Subtitle);
        Frames(4, 0.1f);
        Assert.Equal("click to start", TextManager.THIS.Subtitle);
    }
}
