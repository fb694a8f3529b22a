/*
 * Shows a closing text view over the GUI with a noise fade, then waits for the player to leave it.
 */
using InputSystem;
using UnityEngine;

public class AlphaEndingIntermission : MonoBehaviour
{
    private float time;

    private bool pressed;

    private void Start()
    {
        var ape3Ending =
            new APPE3Ending(
                "Thanks for playing the SUPERHOT E3 demo.^W3|It's just a first taste of the game.^W3|More is coming soon. In 2015.^W3||In the meantime - check out the endless mode^W3|and have fun with gameplay modifiers.^W3||Press [B] for menu.");
        SHGUI.current.AddViewOnTop(ape3Ending);
        SHGUI.current.FadeNoiseLoop(0.1f, 0f, true, true);
    }

    private void Update() {
        time += Time.unscaledDeltaTime;

        // Either Back or Start in the skip mask leaves: the subtitle is cleared, the next level
        // unlocked and the menu level launched.
        if ((SHInput.general.GetInput().skipButton &
            (SHInput.ByteButton.Back | SHInput.ByteButton.Start)) !=0)
        {
            TextManager.THIS.ShowSubtitle("");
            LevelSetup.UnlockNextLevel();
            SHGUI.current.LaunchLevelViaApp("SHMenu");
        }
        return;
    }
}
