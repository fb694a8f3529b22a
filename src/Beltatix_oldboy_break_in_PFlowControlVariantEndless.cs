/*
 * Endless variant of the break-in level: waits for load, fades in over one second, then starts
 * endless mode.
 */
#pragma warning disable 0618

using Assets.Scripts.Utilities;
using UnityEngine;


public class Beltatix_oldboy_break_in_PFlowControlVariantEndless : LevelTimeline
{
    void Start()
    {
        Init();
        WaitForLevelLoad();

        StandardFadeIn(1.0f);
        
        InitEndless();
    }
}
