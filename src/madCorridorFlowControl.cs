/*
 * Runs the level script: it launches the bullet backward, calls Timeshift(0.3f, 1f), fades in with
 * a hint text, waits for no enemies and ends.
 */
using UnityEngine;

public class madCorridorFlowControl : LevelTimeline {
    public Bullet bullet;

    void Start() {
        Init();

        WaitForLevelLoad();

        bullet.LaunchInDirectionWithSpeed(Vector3.back, 1.0f);

        Timeshift(0.3f, 1f);

        WaitRealtime(1.5f);

        StandardFadeIn(1f);

        DisplayText("madCorridorFlowControl.01.TAKE_IT_SLOW".T(), 0.8f);

        EnemyCountBelow(1);

        KillemAllEnding(false);
    }
}
