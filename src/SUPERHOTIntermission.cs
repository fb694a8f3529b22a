/*
 * Runs a timed end-of-alpha screen on unscaled time: after one second it starts the SUPERHOT text
 * batch, after seven it keeps the thank-you subtitle up, and Escape moves on to the next level.
 */
using UnityEngine;

public class SUPERHOTIntermission : MonoBehaviour
{

    float time;
    bool started = false;
    bool pressed = false;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Unscaled, so the timeline advances whatever Time.timeScale is.
        time += Time.unscaledDeltaTime;
        if (time > 1)
        {
            // The started flag limits this call to the first frame past one second.
            if (!started) TextManager.DisplaySUPERHOTBatch(1f);
            started = true;
        }
        if (time > 7)
        {


            TextManager.THIS.currentAlpha = 0;
            TextManager.SetSubtitle1("Thanks for playing SUPERHOT Alpha.\nIt's just a first taste. More is coming soon.\n\nIn the meantime - check out the endless mode\nand have fun with gameplay modifiers.\n\nPress ESC for menu.", Vector3.zero, true);
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                {
                    TextManager.THIS.ShowSubtitle("");
                    LevelSetup.UnlockNextLevel();
                    LevelSetup.LoadNextLevel(true);
                }
            }
        }
    }
}
