/*
 * Runs the hotswitch corridor level: after load, a slowdown and the fade-in, a text shows and the
 * hotswitch is made ready. Once no enemies remain a second text shows and, after 2.5 real seconds,
 * the next level is loaded.
 */
#pragma warning disable 0618

using Assets.Scripts.Utilities;
using UnityEngine;

public class BeltatixHotswitchCorridorFlowControl : LevelTimeline
{    
    public GameObject AutoHotswitchCamera;

    public GameObject AutoHotswitchEnemyTarget;

    public GameObject LookAtMonitor;

    public GameObject TeleportToStart;

    void Start ()
	{
        Init();
        WaitForLevelLoad();

        Timeshift(0.6f, 1f);

        StandardFadeIn(1f);

        DisplayText("hotswitch|now", 0.4f);
        ExecuteFunction(delegate
        {
            flow.SetHotswitchReady(true, 1f);
        });
        EnemyCountBelow(1);
        DisplayText("you|show|some|potential", 0.4f);
        WaitRealtime(2.5f);
        ImplementedAction(delegate
        {
            return flow.LoadNextLevel();
        });
    }
}
