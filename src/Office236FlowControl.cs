/*
 * Sets up the level, waits for loading, fades in, then starts endless mode.
 */
using UnityEngine;

public class Office236FlowControl : LevelTimeline {

    void Start() {
        Init();

        WaitForLevelLoad();

        StandardFadeIn(1f);

        InitEndless();
    }

}
