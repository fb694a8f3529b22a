/*
 * Endless variant of the office level: waits for load, fades in over one second, then starts
 * endless mode.
 */
#pragma warning disable 0618

using Assets.Scripts.Utilities;
using UnityEngine;

public class BeltatixSuperHotOffice_PFlowControlVariantEndless : LevelTimeline
{
    void Start()
    {
        Init();
        WaitForLevelLoad();

        StandardFadeIn(1.0f);
        InitEndless();
    }
}
