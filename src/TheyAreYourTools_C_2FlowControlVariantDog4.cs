/*
 * Teleports the player, fades in and shows a pipe-separated line. It plays the DogDoor transformer
 * after 2 seconds, then loads the next level 2.5 seconds after the player enters DoorTrigger.
 */
using UnityEngine;
using Bitmask = System.UInt32;
using Utilities.CameraEffects;
using Utilities;
using System;

public class TheyAreYourTools_C_2FlowControlVariantDog4 : LevelTimeline {
    public ObjectTransformer DogDoor;
    public GameObject TeleportTo01;
    public GameObject DoorTrigger;
    void Start()
    {
        Init();
        WaitForLevelLoad ();

        TeleportPlayer (TeleportTo01.gameObject);
        StandardFadeIn (1);
        DisplayText ("The System|will|set|you|free",0.4f);
        WaitRealtime (2f);
        ExecuteFunction (()=> { DogDoor.Play (); });
        WaitUntilPlayerEntersTrigger (DoorTrigger);

        WaitRealtime (2.5f);

        ImplementedAction (()=>flow.LoadNextLevel ());
    }
}
