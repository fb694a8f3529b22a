using UnityEngine;
using Xunit;

// The core services that nearly every part calls, and the delays they run on.
public class CoreTests : World
{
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
