/*
 * Initializes the level, waits for it to load, fades in, and then starts endless mode.
 */
using UnityEngine;

public class TheBridge2FlowControl : LevelTimeline {
    // Use this for initialization
    void Start() {
        Init();

        WaitForLevelLoad();

        StandardFadeIn(1f);

        InitEndless();
    }
}
