/*
 * SetInput turns the marked-up string into tokens, then Wrap changes spaces into soft line breaks
 * and rebuilds plainText. Update spends unscaled time on UpdateConsole, which types characters
 * into shown and shownColor or runs commands that change the delay, wait, input mode, cursor or
 * callback. In input mode on an interactive prompter, typing spends key credit that
 * ReactToInputKeyboard grants. Redraw lays out shown using plainText's lines for centring and
 * blinks a cursor until only commands are left.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Typewriter text. The input carries markup: ^C&lt;c&gt; colour, ^F&lt;c&gt; frame colour (for the
/// chat window around it), ^M&lt;d&gt; slow typing (0 normal, higher slower), ^m&lt;d&gt; fast
/// typing (higher faster), ^W&lt;d&gt; long wait, ^w&lt;d&gt; short wait, ^I starts or ends text
/// the player types with keys (in interactive prompters), ^O calls the console callback, ^H hides
/// the cursor. Lines wrap at maxLineLength.
/// </summary>
public class SHGUIprompter : SHGUIview
{
    /// <summary>
    /// Seconds per character, before any ^M or ^m.
    /// </summary>
    const float NormalDelay = 0.03f;

    /// <summary>
    /// Either a visible character or a command; commands have c set to '\0' and never reach shown.
    /// </summary>
    struct Token
    {
        public char c;        // the character, or '\0' for a command
        public char col;
        public float wait;    // a pause before the next token
        public float delay;   // a new per-character delay (<0: none)
        public char frame;    // a frame colour (or '\0')
        public bool input;    // toggles player-typed text
        public bool callback; // calls thisConsoleCallback
        public bool hideCursor;
        public bool soft;     // a line break made by wrapping
    }

    /// <summary>
    /// shown and shownColor are parallel lists of the typed characters and their colours; index is
    /// the next token to take.
    /// </summary>
    List<Token> tokens = new List<Token>();
    List<char> shown = new List<char>();
    List<char> shownColor = new List<char>();
    int index;
    float timer;
    float charDelay = NormalDelay;
    bool inputMode;
    bool cursorHidden;
    /// <summary>
    /// Characters that may still be typed in input mode; each key adds 3.
    /// </summary>
    int pendingKeys;

    int lineLength = 1000;
    public int maxLineLength
    {
        get { return lineLength; }
        // Setting the width rewraps at once, so it works before or after SetInput.
        set { lineLength = value; Wrap(); }
    }
    public bool centerLines;
    public bool DrawSpaces;
    public bool muteSounds;
    public int writingSpeed = 1;
    public char backColor = ' ';
    /// <summary>
    /// Only the first ^F sets frameColor, and only while it is still '\0'.
    /// </summary>
    public char frameColor = '\0';
    public bool interactive;
    public Action thisConsoleCallback;
    public string plainText = "";

    public SHGUIprompter(int x, int y, char color)
    {
        Init();
        this.x = x;
        this.y = y;
        this.color = color;
    }

    // Reads the markup; with animate false the whole text shows at once.
    public void SetInput(string content, bool animate = true)
    {
        tokens.Clear();
        shown.Clear();
        shownColor.Clear();
        index = 0;
        timer = 0f;
        char col = color;
        content = content ?? "";
        for (int i = 0; i < content.Length; i++)
        {
            char c = content[i];
            // A '^' at the very end stays a literal character.
            if (c == '^' && i + 1 < content.Length)
            {
                char code = content[i + 1];
                char arg = i + 2 < content.Length ? content[i + 2] : '\0';
                int digit = char.IsDigit(arg) ? arg - '0' : -1;
                Token t = new Token { delay = -1f };
                bool known = true;
                switch (code)
                {
                    // The argument is consumed even when it is not a letter. "^Cr" takes three
                    // characters, and the following characters take colour r.
                    case 'C': col = arg; t.col = arg; i++; break;
                    case 'F': t.frame = arg; if (frameColor == '\0') frameColor = arg; i++; break;
                    // For example, ^M3 gives 0.03 + 0.15 = 0.18 s per character. ^M with no digit
                    // resets to 0.03 and consumes only two characters.
                    case 'M': t.delay = NormalDelay + Math.Max(0, digit) * 0.05f; if (digit >= 0) i++; break;
                    // For example, ^m5 gives 0.015 s and ^m9 gives 0.003 s; ^m0 or no digit gives
                    // the normal 0.03 s.
                    case 'm': t.delay = NormalDelay * (10 - Math.Max(0, digit)) / 10f; if (digit >= 0) i++; break;
                    // For example, ^W3 waits 1.5 s and ^w3 waits 0.3 s; with no digit they wait
                    // 0.5 s and 0.1 s, and a digit of 0 waits nothing.
                    case 'W': t.wait = (digit < 0 ? 1 : digit) * 0.5f; if (digit >= 0) i++; break;
                    case 'w': t.wait = (digit < 0 ? 1 : digit) * 0.1f; if (digit >= 0) i++; break;
                    case 'I': t.input = true; break;
                    case 'O': t.callback = true; break;
                    case 'H': t.hideCursor = true; break;
                    // An unknown code leaves the '^' as a plain character, and the next character
                    // is read normally.
                    default: known = false; break;
                }
                if (known)
                {
                    i++;
                    tokens.Add(t);
                    continue;
                }
            }
            tokens.Add(new Token { c = c, col = col, delay = -1f });
        }
        Wrap();
        // Forced steps skip every delay and wait, but commands still toggle input mode and fire
        // the callback.
        if (!animate) while (index < tokens.Count) UpdateConsole(true);
    }

    // Turns the space before a word that would pass maxLineLength into a line break.
    void Wrap()
    {
        int lineLen = 0, lastSpace = -1;
        for (int i = 0; i < tokens.Count; i++)
        {
            // Earlier soft breaks turn back into spaces first, so a new width starts clean.
            if (tokens[i].soft)
            {
                Token s = tokens[i];
                s.c = ' ';
                s.soft = false;
                tokens[i] = s;
            }
            char c = tokens[i].c;
            // Commands take no columns.
            if (c == '\0') continue;
            if (c == '\n')
            {
                lineLen = 0;
                lastSpace = -1;
                continue;
            }
            if (c == ' ') lastSpace = i;
            lineLen++;
            // With maxLineLength 5, "abc defg" passes the limit at 'e'. The space becomes a soft
            // break, the count restarts at 2 (d, e), and the result is "abc\ndefg". A word longer
            // than the limit with no space before it on the line stays unbroken.
            if (lineLen > maxLineLength && lastSpace >= 0)
            {
                Token t = tokens[lastSpace];
                t.c = '\n';
                t.soft = true;
                tokens[lastSpace] = t;
                lineLen = 0;
                for (int j = lastSpace + 1; j <= i; j++) if (tokens[j].c != '\0') lineLen++;
                lastSpace = -1;
            }
        }
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        foreach (Token t in tokens) if (t.c != '\0') sb.Append(t.c);
        // plainText holds only visible characters, including the breaks, for line counts and
        // centring.
        plainText = sb.ToString();
    }

    public override void Update()
    {
        base.Update();
        if (fadingOut) return;
        timer -= Time.unscaledDeltaTime;
        while (index < tokens.Count && timer <= 0f)
        {
            // Visible characters in interactive input mode each need one pending key. With none
            // left, typing pauses here, but commands still run.
            if (inputMode && interactive && tokens[index].c != '\0')
            {
                if (pendingKeys <= 0) return;
                pendingKeys--;
            }
            UpdateConsole(false);
        }
    }

    // Takes the next token: types a character or runs a command. force skips its delay or wait.
    public void UpdateConsole(bool force)
    {
        if (index >= tokens.Count) return;
        Token t = tokens[index++];
        if (t.c != '\0')
        {
            // writingSpeed 3 types three characters in one step with a single delay after them,
            // stopping early at a command.
            for (int n = 0; n < Math.Max(1, writingSpeed) - 1 && index < tokens.Count && tokens[index].c != '\0'; n++)
            {
                shown.Add(t.c);
                shownColor.Add(t.col);
                t = tokens[index++];
            }
            shown.Add(t.c);
            shownColor.Add(t.col);
            if (t.c == '\n' && !muteSounds && AudioManager.Instance != null)
                AudioManager.Instance.PlayClip(AudioManager.AudioClips["Sounds/Source/R_terminal_newline_3"], null, 0.3f, AudioManager.Instance.mixerInterfaceSFX);
            // Input mode adds no delay when interactive and 0.06 s otherwise; all other text uses
            // the current per-character delay.
            if (!force) timer += inputMode ? (interactive ? 0f : 0.06f) : charDelay;
            return;
        }
        // A delay below zero means no change, which is how characters and other commands leave
        // charDelay alone.
        if (t.delay >= 0f) charDelay = t.delay;
        if (t.wait > 0f && !force) timer += t.wait;
        if (t.input) inputMode = !inputMode;
        if (t.hideCursor) cursorHidden = true;
        if (t.callback && thisConsoleCallback != null) thisConsoleCallback();
    }

    public void ResetCurrentCharDelay()
    {
        timer = 0f;
    }

    public bool IsFinished()
    {
        // Also waits for the last delay or wait to run out, not only for the last token.
        return index >= tokens.Count && timer <= 0f;
    }

    // Every character is typed; only waits or commands may remain.
    public bool IsAlmostFinished()
    {
        for (int i = index; i < tokens.Count; i++) if (tokens[i].c != '\0') return false;
        return true;
    }

    // Shows the rest at once.
    public void Finish()
    {
        while (index < tokens.Count) UpdateConsole(true);
        timer = 0f;
    }

    public override void ReactToInputKeyboard(SHGUIinput key)
    {
        // Any real key, whatever it is, lets three more characters type.
        if (key != SHGUIinput.none) pendingKeys += 3;
        base.ReactToInputKeyboard(key);
    }

    public int CountLines()
    {
        // Splitting always yields at least one part, so empty text counts as 1 line.
        return plainText.Split('\n').Length;
    }

    public int GetLineLength()
    {
        return plainText.MaxLineLength();
    }

    public override void Redraw(int offx, int offy)
    {
        if (hidden) return;
        string[] lines = plainText.Split('\n');
        int width = GetLineLength();
        int cy = 0;
        // Each line moves right by half the gap to the widest line. For example, width 20 and a
        // line of 10 give cx = 5.
        int cx = centerLines ? (width - lines[0].Length) / 2 : 0;
        // While fading, only the matching share is drawn; for example, fade 0.5 with 40 typed
        // characters draws 20.
        int limit = fade >= 1f ? shown.Count : (int)(shown.Count * Mathf.Clamp01(fade));
        for (int i = 0; i < limit; i++)
        {
            char c = shown[i];
            if (c == '\n')
            {
                cy++;
                cx = centerLines && cy < lines.Length ? (width - lines[cy].Length) / 2 : 0;
                continue;
            }
            // Plain spaces are skipped unless DrawSpaces is set, and the non-breaking space draws
            // as a blank. Both still get the back colour below.
            if (c != ' ' || DrawSpaces) SHGUI.current.SetPixelFront(c == SHGUI.NonBreakingSpace ? ' ' : c, x + offx + cx, y + offy + cy, shownColor[i]);
            if (backColor != ' ') SHGUI.current.SetPixelBack('█', x + offx + cx, y + offy + cy, backColor);
            cx++;
        }
        // (int)(time * 4) % 2 turns the cursor on for 0.25 s and off for 0.25 s. It stops once
        // only commands remain or after ^H.
        if (allowCursorDraw && !cursorHidden && !IsAlmostFinished() && ((int)(Time.unscaledTime * 4) % 2 == 0))
            SHGUI.current.SetPixelFront('█', x + offx + cx, y + offy + cy, color);
        base.Redraw(offx, offy);
    }
}
