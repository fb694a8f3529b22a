/*
 * Runs the Christmas ballroom level and its disconnect exit. The player gets the Katana, and an
 * intro segue and texts frame two fights, each waited out until no enemies remain. A click-through
 * ending then runs, the replay stops, RestartBlock is activated and pickups are destroyed. Time
 * slows, audio fades out, a fade to black, a disconnect sound and a text play, and audio fades
 * back in before the next level loads through tunnels.
 */
using Assets.Scripts.Utilities;
using UnityEngine;

#pragma warning disable 0618
public class Beltatix_dog_ballroom_ChristmasFlowControl : LevelTimeline
{
    public GameObject EnemiesToSpawn;

    public GameObject RestartBlock;

    public GameObject Katana;

    void Start()
    {
        Init();
        WaitForLevelLoad();
        
        GiveWeaponToPlayer(Katana);
        StandardFadeIn(1f);
        
        ImplementedAction(() => flow.IntroTextSegway("Beltatix_dog_ballroom_ChristmasFlowControl.01.DDDDDD_WHY_ARE_YOU_HERE".T()));
        WaitRealtime(1f);
        DisplayText("Beltatix_dog_ballroom_ChristmasFlowControl.02.GET_DOWN".T(), 0.4f, false);
        Wait(0.1f);
        EnemyCountBelow(1);
        DisplayText("Beltatix_dog_ballroom_ChristmasFlowControl.03.HIGHER_UP".T(), 0.7f, false);
        SpawnEnemy(EnemiesToSpawn);
        WaitRealtime(1f);
        EnemyCountBelow(1);
        ImplementedAction(() => flow.SuperHotSuperHotEndingClickThrough(3));
        ExecuteFunction(delegate
        {
            flow.EndPlayingReplay();
        });
        Activate(RestartBlock);
        ExecuteFunction(delegate
        {
            flow.DestroyAllPickups();
        });
        Timeshift(0.7f, 1f);
        WaitRealtime(1f);
        ExecuteFunction(delegate
        {
            flow.AudioFadeOutSubmasterChannel(0.5f);
        });
        WaitRealtime(0.5f);
        Interpolator("DisconnectStaticFadeToBlack");
        ExecuteFunction(delegate
        {
            flow.PlayDisconnectingSound(1);
        });
        WaitRealtime(0.8f);
        // The text gets 4 and the real-time wait after it 4.5, so the final segue starts half a
        // second after the text's duration.
        DisplayText("Beltatix_dog_ballroom_ChristmasFlowControl.04.DISCONNECTING".T(), 4f, false);
        WaitRealtime(4.5f);
        ImplementedAction(() => flow.TextSegway("DDDDDS>"));
        ExecuteFunction(delegate
        {
            flow.AudioFadeInSubmasterChannel(0.5f);
        });
        ImplementedAction(() => flow.LoadNextLevelWithTunnels());
    }
}
