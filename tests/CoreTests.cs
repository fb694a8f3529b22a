using Assets.Scripts.Utilities;
using UnityEngine;
using Xunit;

// The core services that nearly every part calls, and the tween library they rest on.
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

    [Fact] // DelayedCall's tween fires after its delay in real time, however slow the game's time runs.
    public void DelayedCallFiresAfterItsDelayInUnscaledTime()
    {
        bool fired = false;
        Time.timeScale = 0.1f;
        DelayedCall.InvokeTimeScaleIndependent(() => fired = true, 1f);
        Frames(9, 0.1f);
        Assert.False(fired);
        Frames(3, 0.1f);
        Assert.True(fired);
    }

    [Fact]
    public void PlayClipReturnsAPlayingSourceForANamedClip()
    {
        AudioSource source = AudioManager.Instance.PlayClip(AudioManager.AudioClips["Sounds/Source/R_Glitch_0"]);
        Assert.True(source.isPlaying);
        Assert.Equal("R_Glitch_0", source.clip.name);
    }
}
