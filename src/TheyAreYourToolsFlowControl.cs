/*
 * Runs a hotswitch tutorial level. Start queues a fixed sequence of timeline steps: fade in, show
 * the skill-key prompt, then release each line of text only after the enemy count (spawners
 * included) drops below 4, then 3, 2 and 1. The last step loads the next level.
 */
using UnityEngine;
using Bitmask = System.UInt32;
using Utilities.CameraEffects;
using Utilities;

public class TheyAreYourToolsFlowControl : LevelTimeline
{
    void Start()
    {

        Init();
        WaitForLevelLoad();
        StandardFadeIn(1);

        // The key name is read once, when Start runs, and passed as an argument to the tutorial
        // message.
        var key = Assets.Scripts.SHGame.Instance.ControlsSettings.GetReadableKeyName("Use Skill");

        RequestTutorialMessage("HOTSWITCH_INPUT","HOTSWITCH",5,0,key);

        DisplayText("TheyAreYourToolsFlowControl.01.TAKE_OVER_THE_BODY".T(),0.4f);
        EnemyCountBelowWithSpawners(4); WaitRealtime(2f);

        DisplayText("TheyAreYourToolsFlowControl.02.WALK_IT_OFF".T(),0.4f);

        Wait(1); DisplayText("TheyAreYourToolsFlowControl.03.SYNC_TAKES_TIME".T(),0.4f); Wait(2.1f );
        DisplayText("TheyAreYourToolsFlowControl.04.DO_IT_AGAIN".T(),0.4f);
        EnemyCountBelowWithSpawners(3); Wait(2); DisplayText("TheyAreYourToolsFlowControl.05.THEY_DON_T_SURVIVE_THE_TRANSFER".T(),0.4f);
        EnemyCountBelowWithSpawners(2);  WaitRealtime(2f);
        DisplayText("TheyAreYourToolsFlowControl.06.IT_DISARMS_THEM".T(),0.4f);
        EnemyCountBelowWithSpawners(1); WaitRealtime(4f);
        DisplayText("TheyAreYourToolsFlowControl.07.D_GOOD_DDDS_TEST_IT_LIVE".T(),0.4f);
        WaitRealtime(5f);
        ImplementedAction(()=>flow.LoadNextLevel());
    }
}
