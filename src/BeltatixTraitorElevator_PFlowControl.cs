/*
 * Scripts an elevator level as an ordered series of timeline steps built in Start. The player is
 * given a throwable, the elevator door and then the boss door open as each group is cleared, and a
 * final spawner runs before the kill-all ending. After that the level is torn down for a
 * disconnect sequence: replay playback ends, a restart blocker is activated, gun pickups are
 * hidden and emissive materials become concrete. Audio then fades under static effects, a memory
 * dump screen shows, and the next level loads.
 */
using System.Linq;
using UnityEngine;


public class BeltatixTraitorElevator_PFlowControl : LevelTimeline {


	public GunPickup Throwable;
    public ObjectTransformer ElevatorDoor1;
    public ObjectTransformer BossDoor;

    public GameObject BetterSecurity;
    public GameObject Spawner_1;
    public GameObject LastDoors;

    public GameObject RestartBlocker;

    public Material Concrete;

    void Start() {
        Init();
        WaitForLevelLoad();
        // Handed over through flow right after the level-load wait, before the time shift and the
        // fade-in.
        ExecuteFunction(() => { flow.GiveThrowableItemToPlayer(this.Throwable); });
        Timeshift(0.5f, 1.0f);
        WaitRealtime(1f);
        StandardFadeIn(1.0f);
        ExecuteFunction(() => { ElevatorDoor1.Play(); });
        WaitRealtime(1.0f);
        // Holds the boss door shut until the enemy count drops below 1, that is until no enemies
        // remain.
        EnemyCountBelow(1);
        WaitRealtime(0.1f);
        ExecuteFunction(() => { BossDoor.Play(); });
        DisplayText("BeltatixTraitorElevator.02.CRASHING_THE_MEETING".T(), 0.4f);
        SpawnEnemy(BetterSecurity);
        WaitRealtime(3f);

        EnemyCountBelow(1);
        Activate(Spawner_1);
        DisplayText("BeltatixTraitorElevator.03.IT_S_NOT_THE_END".T(), 0.4f);
        Deactivate(LastDoors);
        WaitRealtime(0.5f);
        EnemyCountBelow(1);
        KillemAllEnding(true);


        ExecuteFunction(() => {
			flow.EndPlayingReplay();
			flow.Activate(this.RestartBlocker);
		});
        Interpolator("StaticPunch");
        ExecuteFunction(() =>
        {
            foreach (var gunPickup in FindObjectsOfType<GunPickup>())
            {
                gunPickup.gameObject.SetActive(false);
            }
        });
        // A renderer with at least one material whose name starts with the prefix has every slot
        // set to Concrete, not only the matching one. The array is edited on a copy and assigned
        // back because renderer.materials returns a copy.
        ExecuteFunction(() => {
            foreach (var renderer in FindObjectsOfType<Renderer>()) {
                if (renderer.materials.Any((m) => m.name.StartsWith("numat white emission power"))) {
                    var materials = renderer.materials;
                    for (int i = 0; i < materials.Length; i++) {
                        materials[i] = Concrete;
                    }
                    renderer.materials = materials;
                }
            }
        });

        WaitRealtime(0.7f);
        ExecuteFunction(() => {
	        flow.AudioFadeOutSubmasterChannel(0.5f);
	        flow.PlayDisconnectingSound(2);
        });

        ExecuteFunction(() => {
            // Set in its own step so the value is already in place when the Interpolator step
            // below starts the same named effect.
            Utilities.CameraEffects.CameraEffectsManager.Instance["DisconnectStaticFadeToBlack"].TimeScale = 3.5f;

        });
        Interpolator("DisconnectStaticFadeToBlack");
        DisplayText("BeltatixTraitorElevator.04.".T(), 0.2f);
        WaitRealtime(5.5f);
        ExecuteFunction(() => {

        });
        Interpolator("StaticPunch");
        WaitRealtime(0.2f);
        ExecuteFunction(() => {
	        
        });

        MemoryDump(64, true, "BeltatixTraitorElevator.05.REDIRECTING".T(), "NULL NULL NULL NULL NULL NULL NULL NULL NULL NULL NULL NULL NULL NULL NULL NULL NULL NULL NULL NULL NULL NULL ", true);

        Interpolator("StaticPunch");
		
		ImplementedAction(() => {
			return flow.LoadNextLevel();
		});
    }
}
