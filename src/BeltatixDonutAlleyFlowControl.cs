/*
 * Runs the donut alley level: time slows, a chat intro plays and the submaster audio fades back
 * in, then once no enemies remain the Spawner object is activated and a text shows before the
 * kill-all ending.
 */
#pragma warning disable 0618

using Assets.Scripts.Utilities;
using UnityEngine;

public class BeltatixDonutAlleyFlowControl : LevelTimeline
{
    public GameObject Spawner;

    void Start()
    {
        Init();
        WaitForLevelLoad(); 
        Timeshift(0.65f, 1f);
        WaitRealtime(1f);
        ChatIntro("BeltatixDonutAlleyFlowControl.01.WE_KNOW_ABOUT_YOU".T(), false, 32, false, true, false);
        ExecuteFunction(delegate
        {
            flow.AudioFadeInSubmasterChannel(0.5f);
        });
        DisplayText("BeltatixDonutAlleyFlowControl.01.BACKDOOR_OPERATION".T(), 0.8f);
        EnemyCountBelow(1);
        Activate(Spawner);
        DisplayText("BeltatixDonutAlleyFlowControl.02.THEY_NEVER_SAW_IT_COMING".T(), 0.2f);
        KillemAllEnding();
    }
}
