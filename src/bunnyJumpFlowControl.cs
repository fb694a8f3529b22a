/*
 * Runs a short jump level. After load and fade-in, it requests a jump tutorial message that shows
 * the player's jump key. It shows one text on the first play and another on later plays. It then
 * spawns Enemy_1, Enemy_2 and FirstEnemies after waits of 1.5, 1 and 1 before handing off to
 * KillemAllEnding(false).
 */
using UnityEngine;
using Assets.Scripts;

public class bunnyJumpFlowControl : LevelTimeline
{
    public GameObject Enemy_1, Enemy_2, FirstEnemies;

    void Start()
    {
        Init();

        WaitForLevelLoad();
        StandardFadeIn(1f);

        // The key name is read once while Start runs, so the message shows the binding as it is at
        // that moment.
        string jumpKey = SHGame.Instance.ControlsSettings.GetReadableKeyName("Jump");
        ExecuteFunction(() => { flow.RequestTutorialMessage("TUTORIAL_JUMP_INPUT",
                                                            "JUMP", 5, 
                                                            new string[] { jumpKey }); });

        if (LevelSetup.CurrentLevelPlayCount == 0)
            DisplayText("bunnyJumpFlowControl.01.GET_OVER_IT".T());
        else
            DisplayText("bunnyJumpFlowControl.02.JUMP".T());
        
        Wait(1.5f);
        SpawnEnemy(Enemy_1);
        Wait(1);
        SpawnEnemy(Enemy_2);
        Wait(1);

        SpawnEnemy(FirstEnemies);

        KillemAllEnding(false);
    }
}
