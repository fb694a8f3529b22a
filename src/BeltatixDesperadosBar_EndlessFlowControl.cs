/*
 * Endless variant of the bar level: waits for load, fades in over one second, then goes to the
 * kill-all ending.
 */
#pragma warning disable 0618

using Assets.Scripts.Utilities;
using UnityEngine;

public class BeltatixDesperadosBar_EndlessFlowControl : LevelTimeline
{
    void Start()
    {
        Init();
        WaitForLevelLoad();

        StandardFadeIn(1f);
        KillemAllEnding();
    }
}
