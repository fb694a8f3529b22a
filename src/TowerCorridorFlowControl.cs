/*
 * Runs the level script: it fades in and waits for the player to enter EndTrigger. It then fades
 * to black, fades out the R_Mus audio object, calls WaitRealtime(2f) and loads the next level.
 */
using UnityEngine;


public class TowerCorridorFlowControl : LevelTimeline {
    public GameObject EndTrigger;

    void Start() {

        Init();

        WaitForLevelLoad();

        StandardFadeIn(1f);

        WaitUntilPlayerEntersTrigger(EndTrigger);

        Interpolator("FadeToBlack");

        ExecuteFunction(() => {
            AudioManager.Instance.FindObjectAndFade("R_Mus", 2, 0, true, true);

        });
        WaitRealtime(2f);

        ImplementedAction(() => {
            return flow.LoadNextLevel();
        } );

    }
}
