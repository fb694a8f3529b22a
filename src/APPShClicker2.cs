/*
 * Runs a click-through screen where each input shows one full-screen word, alternating between a
 * SUPER word with its sound and a HOT word with its sound, or a queued message in their place.
 * Update reads keys and skip buttons and calls DisplayNext, which picks the text by a running
 * counter and flips the alternation. A speed value rises with every display and decays over time,
 * and fast enough input launches APPnextlevel. After one second without input, looping subtitle
 * instructions are queued, and Escape restores the text manager's earlier active state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using InControl;
using InputSystem;

public class APPShClicker2 : SHGUIview
{
    /// <summary>
    /// Starts at -5, so the first five displays fall outside the queue, get null and show the
    /// default word before the queued messages begin.
    /// </summary>
    private int counter = -5;
    private float noInteractionTimer = 1;

    /// <summary>
    /// Null entries show the default word. The loop below pads the queue with 3998 nulls, so the
    /// last messages appear only after about four thousand displays.
    /// </summary>
    private List<string> textQueue;
    private bool unclicked = true;
    /// <summary>
    /// True means the next display is SUPER and false means HOT. DisplayNext inverts it after each
    /// display.
    /// </summary>
    private bool clicker = true;

    /// <summary>
    /// Saved so Escape can hand the shared text manager back in the state this view found it.
    /// </summary>
    private bool wasTextManagerActive;
    private bool displayedInstructions;

    public APPShClicker2()
    {
        this.wasTextManagerActive = TextManager.THIS.Active;
        TextManager.THIS.Active = true;
        this.textQueue = new List<string>();

        this.textQueue.Add("hope;your're");
        this.textQueue.Add("having");
        this.textQueue.Add("fun");


        this.textQueue.Add("fun");
        this.textQueue.Add("fun");
        this.textQueue.Add("clicking;through;this");
        this.textQueue.Add(":)");

        this.textQueue.Add("thanks for your;support!");
        this.textQueue.Add("alex - 29/07/2015");

        this.textQueue.Add(null);
        this.textQueue.Add(null);
        this.textQueue.Add(null);
        this.textQueue.Add("スーパー");
        this.textQueue.Add("熱い");

        for (int i = 0; i < 1999; i++)
        {
            this.textQueue.Add(null);
            this.textQueue.Add(null);
        }

        this.textQueue.Add("if you;reached;this far");
        this.textQueue.Add("you must be;one hell of a clicker");
        this.textQueue.Add("drop me a line");
        this.textQueue.Add("we'll figure;something out");
        this.textQueue.Add("alex@studio.example");

        this.allowCursorDraw = false;
    }

    /// <summary>
    /// Adds 0.4 per display, loses 2 per second and is kept in 0..1. Three presses in consecutive
    /// 60 fps frames give 0.4, about 0.77 and about 1.13, which passes 0.95 and launches the next
    /// level.
    /// </summary>
    public float speed = 0;

    public override void Update()
    {

        // While fading out, all text and subtitles are wiped every frame and no input is handled.
        if (this.fadingOut)
        {
            TextManager.ClearSubtitleQueue();
            TextManager.SetSubtitle("", true, true);
            TextManager.THIS.Clear();
            return;
        }
        speed -= 2 * Time.unscaledDeltaTime;
        speed = Mathf.Clamp01(speed);
        Debug.Log(speed);

        // E forces a HOT display, and the primary or secondary skip button forces SUPER. Both can
        // fire in the same frame.
        if (Input.GetKeyDown(KeyCode.E))
        {
            clicker = false;
            DisplayNext();
        }

        if ((SHInput.general.GetInput().skipButton & SHInput.Buttons.Primary) > 0 || (SHInput.general.GetInput().skipButton & SHInput.Buttons.Secondary) > 0)
        {
            clicker = true;
            DisplayNext();
        }

        if (speed > 0.95f) { speed = 0; SHGUI.current.LaunchAppByName("APPnextlevel"); }

        this.noInteractionTimer -= Time.unscaledDeltaTime;
        // Runs once per idle second: the flag stops the queue from being rebuilt every frame until
        // DisplayNext clears it.
        if (this.noInteractionTimer < 0 && !displayedInstructions)
        {
            TextManager.ClearSubtitleQueue();
            TextManager.THIS.LoopSubtitles = true;
            TextManager.AddSubtitleToQueue("");
            TextManager.AddSubtitleToQueue(LocalizationManager.Instance.GetLocalized("click to SUPER"));
            TextManager.AddSubtitleToQueue(LocalizationManager.Instance.GetLocalized("press 'E' to HOT"));
            displayedInstructions = true;
        }
    }

    private string GetTextFromQueue(int i)
    {
        // Returns null for any out-of-range index, including the negative starting counter.
        if (i < 0 || i >= this.textQueue.Count)
            return null;
        else return this.textQueue[i];
    }

    public void DisplayNext()
    {

        speed += 0.4f;

        TextManager.THIS.Clear();

        if (clicker)
        {
            fullSUPER(GetTextFromQueue(counter));
        }

        else
        {
            fullHOT(GetTextFromQueue(counter));
        }

        // Any display counts as interaction, so the idle timer restarts and the instruction
        // subtitles are cleared.
        noInteractionTimer = 1f;
        displayedInstructions = false;
        TextManager.ClearSubtitleQueue();
        TextManager.SetSubtitle("", true, true);
        counter++;

        clicker = !clicker;

    }

    public void fullSUPER(string overrideText)
    {
        List<OverlayWord> words2 = new List<OverlayWord>();
        AudioClip hot = AudioManager.AudioClips["Sounds/Source/super2"];
        bool hasOverride = false;
        string shownWord = "SUPER";
        // A null or empty override keeps the default word. A real override also switches to the
        // regular font.
        if (!string.IsNullOrEmpty(overrideText))
        {
            shownWord = overrideText;
            hasOverride = true;
        }
        words2.Add(new OverlayWord(shownWord, -1, null)
            .SetAnimationType(TextOverlayAnimationTypes.NoEffect, 2f)
            .SetFont(TextOverlayFonts.RobotoThin)
            .SetAudio(hot)
            .SetSizeScale(0.8f)
            .SetColor(Color.white)
            .SetBlackFading(false));

        if (hasOverride)
        {
            words2[0].SetFont(TextOverlayFonts.RobotoRegular);
        }
        TextManager.Display(words2.ToArray(), null);
    }

    public void fullHOT(string overrideText)
    {
        List<OverlayWord> words2 = new List<OverlayWord>();
        AudioClip hot = AudioManager.AudioClips["Sounds/Source/hot2"];
        bool hasOverride = false;
        string shownWord = "HOT";
        if (!string.IsNullOrEmpty(overrideText))
        {
            shownWord = overrideText;
            hasOverride = true;
        }
        words2.Add(new OverlayWord(shownWord, -1, null)
            .SetAnimationType(TextOverlayAnimationTypes.NoEffect, 2f)
            .SetFont(TextOverlayFonts.RobotoBold)
            .SetAudio(hot)
            .SetSizeScale(0.8f)
            .SetColor(Color.white)
            .SetBlackFading(false));

        if (hasOverride)
        {
            words2[0].SetFont(TextOverlayFonts.RobotoRegular);
        }
        TextManager.Display(words2.ToArray(), null);
    }

    public override void ReactToInputKeyboard(SHGUIinput key)
    {
        if (key == SHGUIinput.enter)
        {
            // Enter only counts when the active device is keyboard and mouse.
            if (InControl.InputManager.ActiveDevice.Name == "Keyboard/Mouse")
            {
                this.clicker = true;
                DisplayNext();
            }
        }

        if (key == SHGUIinput.any)
        {
            // E makes this key event a HOT display. Any other key shows whichever word the
            // alternation holds next.
            if (Input.GetKeyDown(KeyCode.E) && InControl.InputManager.ActiveDevice.Name == "Keyboard/Mouse")
                this.clicker = false;

            DisplayNext();
        }

        if (key == SHGUIinput.esc)
        {
            this.Kill();
            TextManager.THIS.Active = this.wasTextManagerActive;
        }
    }

    public override void ReactToInputMouse(int x, int y, bool clicked, SHGUIinput scroll)
    {
        if (this.fadingOut) return;
    }
}
