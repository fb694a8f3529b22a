/*
 * Follows the same tutorial flow as the plain variant, with its own text keys and timings. After
 * setup and the skill-key prompt, each text step waits for the enemy count with spawners to fall
 * below 4, 3, 2 and then 1. The final step loads the next level.
 */
using UnityEngine;
using Bitmask = System.UInt32;
using Utilities.CameraEffects;
using Utilities;

public class TheyAreYourTools_CFlowControl : LevelTimeline
{
    public HotswitchableObject ServerExit;

    void Start()
    {

        Init();
        WaitForLevelLoad();
        StandardFadeIn(1);

        var key = Assets.Scripts.SHGame.Instance.ControlsSettings.GetReadableKeyName("Use Skill");

        RequestTutorialMessage("HOTSWITCH_INPUT","HOTSWITCH",5,0,key);

        DisplayText("TheyAreYourTools_CFlowControl.01.TAKE_OVER_THE_BODY".T(),1f);
        EnemyCountBelowWithSpawners(4); WaitRealtime(2f);

        DisplayText("TheyAreYourTools_CFlowControl.02.WALK_IT_OFF".T(),0.4f);

        Wait(1); DisplayText("TheyAreYourTools_CFlowControl.03.SYNC_TAKES_TIME".T(),0.4f); Wait(2.1f );
        DisplayText("TheyAreYourTools_CFlowControl.04.DO_IT_AGAIN".T(),0.4f);
        // Unlike the neighbouring steps, a realtime wait follows this text, so the next
        // enemy-count check starts only 2 seconds after it.
        EnemyCountBelowWithSpawners(3); Wait(1); DisplayText("TheyAreYourTools_CFlowControl.05.THEY_DON_T_SURVIVE_THE_TRANSFER".T(),0.5f); WaitRealtime(2f);
        EnemyCountBelowWithSpawners(2);  WaitRealtime(2f);
        DisplayText("TheyAreYourTools_CFlowControl.06.GET_USED_TO_IT".T(),0.4f);
        EnemyCountBelowWithSpawners(1); WaitRealtime(4f);
        DisplayText("TheyAreYourTools_CFlowControl.07.GOOD_YOUR_BRAIN_FITS_THE_PURPOSE".T(),1f); WaitRealtime(4f);
        ImplementedAction(()=>flow.LoadNextLevel());
    }
}
