/*
 * Runs the office level: after the fade-in and a text, once fewer than two enemies remain and half
 * a real second passes, ThirdWave spawns with a second text before the kill-all ending.
 */
#pragma warning disable 0618

using Assets.Scripts.Utilities;
using UnityEngine;

public class BeltatixSuperHotOffice_PFlowControlVariantNormal : LevelTimeline
{
    public GameObject ThirdWave;

    void Start()
    {
        Init();
        WaitForLevelLoad();

        StandardFadeIn(1f);
        DisplayText("BeltatixSuperHotOffice.01.WORK_HARDER".T(), 0.5f);
        EnemyCountBelow(2);
        WaitRealtime(0.5f);
        SpawnEnemy(ThirdWave);
        DisplayText("BeltatixSuperHotOffice.02.YOU_RE_FIRED".T(), 0.4f);
        WaitRealtime(0.5f);
        KillemAllEnding();
    }
}
