/*
 * Scripts a hospital level. After the fade-in and intro text, the first security group spawns only
 * when the player enters SecurityTrigger. Once that group is cleared a spawner starts, and
 * Security2 arrives three seconds later before the kill-all ending.
 */
using UnityEngine;

public class BeltatixTraitorHospital_PFlowControl : LevelTimeline {
    public GameObject Security;
    public GameObject Security2;
    public GameObject Spawner;
    public GameObject SecurityTrigger;

    void Start() {
        Init();
        WaitForLevelLoad();
        StandardFadeIn(1f);
        
        DisplayText("BeltatixTraitorHospital.01.MAKE_HIM_S_FLY".T(), 0.4f);
        WaitRealtime(0.5f);
        WaitUntilPlayerEntersTrigger(SecurityTrigger);
        SpawnEnemy(Security);
        EnemyCountBelow(1);
        Activate(Spawner);
        WaitRealtime(3f);
        SpawnEnemy(Security2);
        KillemAllEnding(false);
        
    }
}
