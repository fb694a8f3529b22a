#pragma warning disable 0618

using Assets.Scripts.Utilities;
using UnityEngine;

/// <summary>
/// Endless variant: fade in, the endless mode started, one text, then the standard kill-all ending.
/// </summary>
public class Beltatix_oldboy_break_in_EndlessFlowControl : LevelTimeline
{
    void Start()
    {
        Init();
        WaitForLevelLoad();

        StandardFadeIn(1f);
        InitEndless();
        DisplayText("Beltatix_oldboy_break_in_EndlessFlowControl.01.KEEP_ON_BREAKING".T(), 0.4f);

        KillemAllEnding();
    }
}
