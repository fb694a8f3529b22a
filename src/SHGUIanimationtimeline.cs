/*
 * Runs a list of animation phases one after another inside a GUI view. Each Update advances only
 * the current phase. When that phase reports finished, its End runs and the index moves on; past
 * the last phase the timeline is marked finished and, if KillOnFinish is set, killed. Setting
 * SkipToPhase, which Enter does when skipping is allowed, fast-forwards every earlier phase in one
 * frame. Phases are built with NewPhase or with helpers that wrap chat and figlet displays, and
 * the current phase draws only once the view's fade is nearly complete.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class SHGUIanimationtimeline : SHGUIview
{
    protected List<SHGUIanimationphase> phases;
    public int phase;
    protected float time;
    protected float progress;

    protected SHGUIview popup;
    protected SHGUItext subtitle;

    public bool finished = false;
    
    public bool allowSkipping = false;

    public bool KillOnFinish = false;

    /// <summary>Phase to skip to</summary>
    private int skipToPhase = 0;
    public int SkipToPhase { get => skipToPhase; set => skipToPhase = value; }

    public int GetPhaseIndexByName(string phaseName)
    {
        for (int i = 0; i < phases.Count; i++)
            if (phases[i].name == phaseName)
                return i;
        // Returns 0 both for the first phase and for an unknown name.
        return 0;
    }

    public SHGUIanimationphase GetPhaseByName(string phaseName)
    {
        for (int i = 0; i < phases.Count; i++)
            if (phases[i].name == phaseName)
                return phases[i];
        // Returns null when no phase has that name.
        return null;
    }

    protected float speedMulti = 1.0f;

    public bool allowQuitting = true;

    protected string scramble = "█▓▒░▒▓";
   

    public SHGUIanimationtimeline() : base()
    {
        phase = 0;
        progress = 0;
        this.allowCursorDraw = false;
    }

    public override void Update()
    {
        if (UpdateOnlyWhenVisible && hidden) return;
        base.Update();
        UpdatePhaseTimeline();
    }

    /// <summary> Funkcja do wracania do ekrana z wcześniejszych faz trudnych do przejścia jak input box </summary>
    /// <param name="goalPhase"> Do której fazy chcemy wrócić </param>
    protected void JumpToPreviousPhase(int goalPhase)
    {
        // Reset clears started and finished without calling End or Start hooks, and the goal phase
        // then restarts through its own Update. If goalPhase is below SkipToPhase, the next update
        // fast-forwards through those phases again.
        phase = goalPhase;
        for (int i = 0; i < phases.Count; i++)
        {
            phases[i].Reset(); // ignore end and start functions - so you wont get angery feedback loop with boot to windows
        }
    }

    public float GetProgress()
    {
        // Phases that are being skipped report full progress.
        if (phase < SkipToPhase)
            return 1;
        if (phases != null && phase < phases.Count)
            return phases[phase].GetProgress();
        return 0;
    }

    protected virtual void UpdatePhaseTimeline()
    {
        if (phases != null)
        {
            if (phase >= phases.Count)
            {
                finished = true;
                if (KillOnFinish)
                    Kill();
            }
            else
            {
                var currphase = phases[phase];
                var skipped = false;

                // skip to set phase
                while (phase < SkipToPhase)
                {
                    currphase = phases[phase];
                    if (!currphase.started)
                        currphase.Start();
                    currphase.Skip();
                    currphase.End();
                    phase++;
                    skipped = true;
                }
                // A frame that skipped phases does not also update the phase it landed on.
                if (skipped)
                    return;

                currphase.Update();

                // The index advances in the same frame the phase finishes, but the next phase
                // first updates on the following frame.
                if (currphase.finished)
                {
                    currphase.End();
                    phase++;
                }
            }
        }
    }

    protected virtual void RedrawPhaseTimeline()
    {
        if (phases != null && phase < phases.Count)
        {
            phases[phase].Redraw();
        }
    }


    protected void SetSubtitle(string content, char color)
    {
        if (subtitle != null)
            subtitle.Kill();

        // Finds the widest line to centre the text; for example, "Hello\nHi" gives maxsize 5 and x
        // = 32 - 2 = 30. Each new subtitle replaces the previous one.
        var size = 0;
        var maxsize = 0;
        for (int i = 0; i < content.Length; i++)
        {
            if (size > maxsize)
                maxsize = size;
            if (content[i] == '\n')
                size = 0;
            else
                size++;
        }
        subtitle = AddSubView(new SHGUItext(content, 32 - maxsize / 2, 18, color)) as SHGUItext;
    }

    public override void Redraw(int offx, int offy)
    {
        base.Redraw(offx, offy);
        // Until fade reaches 0.99, only the base view is drawn and the current phase is not.
        if (fade < 0.99)
            return;
        RedrawPhaseTimeline();
    }

    public SHGUIanimationtimeline SetAllowSkip(bool v)
    {
        this.allowSkipping = v;
        this.allowQuitting = v;
        return this;
    }

    public override void ReactToInputKeyboard(SHGUIinput key)
    {
        if (key == SHGUIinput.enter && allowSkipping)
        {
            // Enter skips only the current phase; pressing it again sets the target one past
            // whichever phase is current by then.
            this.SkipToPhase = phase + 1;
        }
        // Quitting is allowed by default while skipping is not; SetAllowSkip changes both
        // together.
        if (key == SHGUIinput.esc && allowQuitting)
            SHGUI.current.PopView();
        base.ReactToInputKeyboard(key);
    }

    public override void ReactToInputMouse(int x, int y, bool clicked, SHGUIinput scroll)
    {
        if (fadingOut) return;
        base.ReactToInputMouse(x, y, clicked, scroll);
    }

    protected void ShowPopup(string phrase)
    {
        // No popup is shown while phases are being fast-forwarded.
        if (phase < SkipToPhase)
            return;
        if (popup != null)
        {
            popup.Kill();
        }
        popup = new SHGUIview();
        // Centred on column 32 by phrase length; the background and frame start at -1,-1 so they
        // surround the text.
        popup.x = 32 - phrase.Length / 2;
        popup.y = 11;

        AddSubView(popup);
        popup.AddSubView(new SHGUIrect(-1, -1, phrase.Length, 1, '0', ' ', 2));
        popup.AddSubView(new SHGUIframe(-1, -1, phrase.Length, 1, 'r'));
        popup.AddSubView(new SHGUItext(phrase, 0, 0, 'r'));
    }

    public override void Kill()
    {
        // Marked finished so that anything polling finished stops waiting once the view is killed.
        finished = true;
        base.Kill();
    }

    public override void KillWithoutChildren()
    {
        finished = true;
        base.KillWithoutChildren();
    }

    public SHGUIanimationphase NewPhase()
    {
        if (phases == null) phases = new List<SHGUIanimationphase>();
        // The default duration of -1 ends the phase on its first started frame unless EndAfter,
        // SetDuration or EndCondition replaces it.
        SHGUIanimationphase phase = new SHGUIanimationphase().SetDuration(-1);
        phases.Add(phase);
        return phase;
    }

    public SHGUIanimationphase AddMultiChatPhase(string[] chatContent, bool defaultInteractive = false, bool[] overridesForDefaults = null)
    {
        // One chat view is created when the phase is built and is added each time the phase
        // starts. The phase ends when the view reports finished, and OnEnd kills the view.
        var multi = new SHGUImultichat();
        return NewPhase()
           .OnStart(() =>
           {
               multi.x = 32;
               multi.y = 11;
               AddSubView(multi);
               for (int i = 0; i < chatContent.Length; i++)
               {
                   bool interactive = defaultInteractive;
                   // Entries beyond the end of overridesForDefaults use defaultInteractive.
                   if (overridesForDefaults != null && i < overridesForDefaults.Length)
                   {
                       interactive = overridesForDefaults[i];
                   }
                   multi.AddChat(chatContent[i], interactive);
               }
           })
            .OnUpdate(() =>
            {

            })
           .EndCondition(() => { return multi.finished; })
           .OnEnd(() =>
           {
               multi.Kill();
           });
    }

    public List<SHGUIanimationphase> DisplayFigletText(string text, float singleWordTime = 0.4f, float delayBetweenWords = 0.3f, bool withOutline = false, FigletFontType font = FigletFontType.Banner3)
    {
        string[] splitText = text.Split('|');
        List<SHGUIanimationphase> toReturn = new List<SHGUIanimationphase>();
        // stackowanie animacji tekstu w port of padua w jedna, ale uzywajac figletow
        for (int i = 0; i < splitText.Length; i++)
        {
            // Copied into a variable declared inside the loop so each phase's callback captures
            // its own part.
            string textX = splitText[i];

            var out_ = NewPhase().OnStart(() =>
            {
                SHGUI.current.DisplayFiglet(textX, singleWordTime, font, withOutline, this);
            }).EndAfter(singleWordTime + delayBetweenWords);

            toReturn.Add(out_);
        }

        return toReturn;
    }


}
