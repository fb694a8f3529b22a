/*
 * Drives the title screen. It stops and disables the player's controller, shows a "click to start"
 * subtitle after four seconds, loops the two title words, and loads the next scene on a left
 * click.
 */
using Holoville.HOTween;
using Holoville.HOTween.Core;
using System.Collections.Generic;
using UnityEngine;

public class TitleScreen : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        // Counts the four seconds independent of time scale, so it fires even if the game's time
        // scale is slowed.
        DelayedCall.InvokeTimeScaleIndependent(new TweenDelegate.TweenCallback(ActivateSubtitle), 4);

        var player = GameObject.FindWithTag("Player").gameObject;
        player.GetComponent<PlayerController>().Stop();
		player.GetComponent<PlayerController> ().enabled = false;
        DisplaySUPERHOTBatch();
    }

    public void ActivateSubtitle()
    {
        TextManager.SetSubtitle("click to start",true,true);
    }

    void DisplaySUPERHOTBatch()
    {
        List<OverlayWord> batch = new List<OverlayWord>();
        var soundSuper = AudioManager.AudioClips["Sounds/Source/super2"];
        var soundHot= AudioManager.AudioClips["Sounds/Source/hot2"];

        // The loop body runs once, so each batch holds two words.
        for (int i = 0; i < 1; i++)
        {
			batch.Add(new OverlayWord("SUPER").SetAnimationType(TextOverlayAnimationTypes.NoEffect, 2.25f).SetFont(TextOverlayFonts.RobotoThin).SetAudio(soundSuper));
			batch.Add(new OverlayWord("HOT").SetAnimationType(TextOverlayAnimationTypes.NoEffect, 2.25f).SetFont(TextOverlayFonts.RobotoBold).SetAudio(soundHot));
        }
        // Passing this method as the completion callback replays the two words each time the batch
        // ends.
        TextManager.Display(batch.ToArray(), DisplaySUPERHOTBatch);
    }

    // Update is called once per frame
    void Update()
    {

        // skipButton is a bit mask, and only the left mouse bit is tested.
        if ((InputSystem.SHInput.general.GetInput().skipButton & InputSystem.DriverButton.MouseLeft) > 0)
        {
            // Loads the scene whose build index follows the current one.
            Application.LoadLevel(Application.loadedLevel + 1);
        }
    }
}
