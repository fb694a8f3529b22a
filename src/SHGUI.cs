using System;
using System.Collections.Generic;
using System.Text;
using InputSystem;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The piOS terminal: an 80x24 character screen (front and back character and colour buffers), the
/// stack of views drawn on it and the queue of views waiting their turn, input to the top
/// interactable view, ASCII art and figlet text by name, and launching apps and levels by name.
/// </summary>
public class SHGUI : MonoBehaviour
{
    public static SHGUI current;
    public static char NonBreakingSpace = '\u00A0';

    public int resolutionX = 80;
    public int resolutionY = 24;

    // Front layer (text) and back layer (fills behind it), row-major: cell (x, y) is index x + y * resolutionX.
    public char[] display;
    public char[] color;
    public char[] backDisplay;
    public char[] backColor;
    // Exact colours set for single cells (video, ASCII renderer); hiFi[i] says whether cell i has one this frame.
    public Color[] hiFiColor;
    public bool[] hiFi;
    // The composed screen of the last Print: the front character where there is one, else the back one.
    public char[] printedText;
    public char[] printedColor;

    public List<SHGUIview> views = new List<SHGUIview>();
    public List<SHGUIview> viewQueue = new List<SHGUIview>();
    SHGUIview lastQueued;
    float delayedQueuePop = -1f;

    public int DontDrawCounter;
    public bool RestrictedAccess;
    public bool OnScreen;

    // The black background behind the terminal that hides the game, and the two text layers the engine draws.
    public Image Background;
    public Text backgroundText;
    public Text forgroundText;
    public bool backgroundOn;
    public float noiseFrom;
    public float noiseTo;
    public bool noiseLoop;
    public float noise;
    float noiseTime;

    int lastMouseX = -1, lastMouseY = -1;

    void Awake()
    {
        current = this;
        int n = resolutionX * resolutionY;
        display = new char[n];
        color = new char[n];
        backDisplay = new char[n];
        backColor = new char[n];
        hiFiColor = new Color[n];
        hiFi = new bool[n];
        printedText = new char[n];
        printedColor = new char[n];
        ClearBuffers();
        if (Background == null) Background = Child("Background").AddComponent<Image>();
        if (backgroundText == null) backgroundText = Child("BackgroundText").AddComponent<Text>();
        if (forgroundText == null) forgroundText = Child("ForegroundText").AddComponent<Text>();
        Background.enabled = backgroundOn;
    }

    GameObject Child(string name)
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(transform, false);
        return child;
    }

    void ClearBuffers()
    {
        for (int i = 0; i < display.Length; i++)
        {
            display[i] = ' ';
            color[i] = 'w';
            backDisplay[i] = ' ';
            backColor[i] = '0';
            hiFi[i] = false;
        }
    }

    // Each frame: pop queued views, fade and update the views, drop the removed ones, send input to the top
    // interactable view, then clear the buffers and draw from the lowest visible view up.
    void Update()
    {
        if (delayedQueuePop >= 0f)
        {
            delayedQueuePop -= Time.unscaledDeltaTime;
            if (delayedQueuePop < 0f) PopQueueOnTop();
        }
        if (VisibleViewCount == 0 && viewQueue.Count > 0) PopQueueOnTop(); // a hidden overlay (the level's hotswitch scramble) lets the queue go on

        UpdateNoise();
        SHGUIview[] running = views.ToArray();
        for (int i = 0; i < running.Length; i++)
        {
            if (running[i].remove) continue;
            running[i].FadeUpdate();
            running[i].Update();
        }
        RemoveFinishedViews();
        SendInput();

        if (DontDrawCounter > 0)
        {
            DontDrawCounter--;
            return;
        }
        ClearBuffers();
        int bottom = 0;
        for (int i = views.Count - 1; i >= 0; i--)
        {
            if (views[i].dontDrawViewsBelow && !views[i].hidden)
            {
                bottom = i;
                break;
            }
        }
        for (int i = bottom; i < views.Count; i++)
        {
            if (!views[i].remove) views[i].Redraw(0, 0);
        }
        Print();
    }

    void RemoveFinishedViews()
    {
        bool topChanged = false;
        for (int i = views.Count - 1; i >= 0; i--)
        {
            if (!views[i].remove) continue;
            SHGUIview gone = views[i];
            if (i == views.Count - 1) topChanged = true;
            views.RemoveAt(i);
            gone.OnExit();
            // A queued view that finishes hands the screen to the next one in the queue.
            if (gone == lastQueued)
            {
                lastQueued = null;
                if (viewQueue.Count > 0) PopQueueOnTop();
            }
        }
        if (topChanged && views.Count > 0) views[views.Count - 1].OnEnter();
    }

    void SendInput()
    {
        SHGUIview top = GetInteractableView();
        SHInputGUI.InputData data = SHInput.GUI.GetInput();
        if (top == null) return;
        if (data.key != SHGUIinput.none) top.ReactToInputKeyboard(data.key);

        int mx = Mathf.Clamp((int)(Input.mousePosition.x / Screen.width * resolutionX), 0, resolutionX - 1);
        int my = Mathf.Clamp(resolutionY - 1 - (int)(Input.mousePosition.y / Screen.height * resolutionY), 0, resolutionY - 1);
        bool clicked = Input.GetMouseButtonDown(0);
        SHGUIinput scroll = Input.mouseScrollDelta.y > 0 ? SHGUIinput.up : Input.mouseScrollDelta.y < 0 ? SHGUIinput.down : SHGUIinput.none;
        if (clicked || scroll != SHGUIinput.none || mx != lastMouseX || my != lastMouseY)
        {
            lastMouseX = mx;
            lastMouseY = my;
            top.ReactToInputMouse(mx, my, clicked, scroll);
        }
    }

    // Composes the screen from the buffers into printedText/printedColor, which the host shows.
    public void Print()
    {
        for (int i = 0; i < display.Length; i++)
        {
            bool front = display[i] != ' ';
            printedText[i] = front ? display[i] : backDisplay[i];
            printedColor[i] = front ? color[i] : backColor[i];
        }
    }

    bool Inside(int x, int y)
    {
        return x >= 0 && y >= 0 && x < resolutionX && y < resolutionY;
    }

    public void SetPixelFront(char c, int x, int y, char col)
    {
        if (!Inside(x, y)) return;
        display[x + y * resolutionX] = c;
        color[x + y * resolutionX] = col;
    }

    public void SetPixelBack(char c, int x, int y, char col)
    {
        if (!Inside(x, y)) return;
        backDisplay[x + y * resolutionX] = c;
        backColor[x + y * resolutionX] = col;
    }

    public char GetPixelFront(int x, int y)
    {
        return Inside(x, y) ? display[x + y * resolutionX] : ' ';
    }

    public char GetColorFront(int x, int y)
    {
        return Inside(x, y) ? color[x + y * resolutionX] : '0';
    }

    public void SetHiFiColorFront(Color c, int x, int y)
    {
        if (!Inside(x, y)) return;
        hiFiColor[x + y * resolutionX] = c;
        hiFi[x + y * resolutionX] = true;
    }

    // The palette: 0 black, z grey, w white, r red, b blue, g green, y yellow, digits 1-9 grey levels; anything
    // else (F, A, t...) is drawn white.
    public Color ColorStringToColor(char c)
    {
        switch (c)
        {
            case '0': return Color.black;
            case 'z': return new Color(0.5f, 0.5f, 0.5f, 1f);
            case 'r': return Color.red;
            case 'b': return new Color(0.3f, 0.5f, 1f, 1f);
            case 'g': return Color.green;
            case 'y': return Color.yellow;
        }
        if (c >= '1' && c <= '9')
        {
            float v = (c - '0') / 10f;
            return new Color(v, v, v, 1f);
        }
        return Color.white;
    }

    // Writes text from (x, y). Below full fade only the leading part of each line shows. Spaces leave the cell
    // as it is unless drawSpaces; backColor other than ' ' also fills the back layer; with newLines each '\n'
    // starts a new row at x.
    public void DrawText(string text, int x, int y, char color, float fade = 1f, char backColor = ' ', bool drawSpaces = false, bool newLines = false)
    {
        if (text == null || fade <= 0f) return;
        int cx = x, cy = y, lineStart = 0;
        for (int i = 0; i < text.Length; i++)
        {
            char c = text[i];
            if (c == '\n')
            {
                if (newLines)
                {
                    cx = x;
                    cy++;
                    lineStart = i + 1;
                }
                continue;
            }
            if (fade >= 1f || (i - lineStart) < LineLength(text, lineStart) * fade)
            {
                if (c != ' ' || drawSpaces) SetPixelFront(c == NonBreakingSpace ? ' ' : c, cx, cy, color);
                if (backColor != ' ') SetPixelBack('█', cx, cy, backColor);
            }
            cx++;
        }
    }

    static int LineLength(string text, int start)
    {
        int end = text.IndexOf('\n', start);
        return (end < 0 ? text.Length : end) - start;
    }

    // Sets the front colours of the cells under a colour string laid out like the text it belongs to.
    public void FillSpaceWithColors(string colors, int x, int y, float fade, bool drawSpaces, bool newLines)
    {
        if (colors == null || fade <= 0f) return;
        int cx = x, cy = y;
        for (int i = 0; i < colors.Length; i++)
        {
            if (colors[i] == '\n')
            {
                if (newLines)
                {
                    cx = x;
                    cy++;
                }
                continue;
            }
            if (Inside(cx, cy) && (drawSpaces || display[cx + cy * resolutionX] != ' '))
                color[cx + cy * resolutionX] = colors[i];
            cx++;
        }
    }

    // Draws the part of a multi-line text that progress (0..1) has reached, row by row from the top; spread
    // staggers the cells of a row over that many columns so the edge is ragged. Non-breaking spaces draw as
    // solid cells, so a cover made of them hides what is below.
    public void DrawTextProgress(string text, int x, int y, char col, float progress, int spread = 0)
    {
        if (text == null || progress <= 0f) return;
        string[] lines = text.Replace("\r", "").Split('\n');
        for (int row = 0; row < lines.Length; row++)
        {
            for (int i = 0; i < lines[row].Length; i++)
            {
                float stagger = spread > 0 ? (i % spread) / (float)spread : 0f;
                if ((row + stagger) / lines.Length >= progress) continue;
                char c = lines[row][i];
                if (c == ' ') continue;
                if (c == NonBreakingSpace)
                {
                    SetPixelFront(' ', x + i, y + row, col);
                    SetPixelBack('█', x + i, y + row, col);
                }
                else SetPixelFront(c, x + i, y + row, col);
            }
        }
    }

    // A line from start to end (inclusive) at row or column pos; the style gives the first, middle and last
    // character. Below full fade it grows from its start.
    public void DrawLine(string style, int start, int end, int pos, bool horizontal, char col, float fade)
    {
        if (fade <= 0f) return;
        int last = start + (int)((end - start) * Mathf.Clamp01(fade));
        for (int i = start; i <= last; i++)
        {
            char c = i == start ? style[0] : i == end ? style[2] : style[1];
            if (horizontal) SetPixelFront(c, i, pos, col);
            else SetPixelFront(c, pos, i, col);
        }
    }

    public int GetCenterX(string text)
    {
        return resolutionX / 2 - text.MaxLineLength() / 2;
    }

    public int GetCenterY()
    {
        return resolutionY / 2;
    }

    public static int ProperMod(int a, int b)
    {
        int r = a % b;
        return r < 0 ? r + b : r;
    }

    // The view stack

    public void AddViewToQueue(SHGUIview view)
    {
        viewQueue.Add(view);
    }

    public void AddViewOnTop(SHGUIview view)
    {
        views.Add(view);
        view.OnEnter();
    }

    public void AddViewAtBottom(SHGUIview view)
    {
        views.Insert(0, view);
        if (views.Count == 1) view.OnEnter();
    }

    // Fades out the top view.
    public void PopView()
    {
        for (int i = views.Count - 1; i >= 0; i--)
        {
            if (!views[i].fadingOut)
            {
                views[i].Kill();
                return;
            }
        }
    }

    // Takes the next view out of the queue without showing it (null when the queue is empty).
    public SHGUIview PopViewFromQueue()
    {
        if (viewQueue.Count == 0) return null;
        SHGUIview view = viewQueue[0];
        viewQueue.RemoveAt(0);
        return view;
    }

    void PopQueueOnTop()
    {
        SHGUIview view = PopViewFromQueue();
        if (view == null) return;
        lastQueued = view;
        AddViewOnTop(view);
    }

    // Shows the next queued view on top after the delay, whatever is on screen then.
    public void SetDelayedQueuePop(float delay)
    {
        delayedQueuePop = Math.Max(0f, delay);
    }

    public int VisibleViewCount
    {
        get
        {
            int n = 0;
            for (int i = 0; i < views.Count; i++)
                if (!views[i].remove && !views[i].hidden) n++;
            return n;
        }
    }

    // The top view that takes input: interactable and not leaving.
    public SHGUIview GetInteractableView()
    {
        for (int i = views.Count - 1; i >= 0; i--)
        {
            if (views[i].interactable && !views[i].fadingOut && !views[i].remove) return views[i];
        }
        return null;
    }

    public void KillAll()
    {
        for (int i = 0; i < views.Count; i++) views[i].Kill();
    }

    public void KillAllInstant()
    {
        for (int i = 0; i < views.Count; i++) views[i].KillInstant();
    }

    public void ClearAndRemoveAll()
    {
        views.Clear();
        viewQueue.Clear();
        lastQueued = null;
        delayedQueuePop = -1f;
        ClearBuffers();
    }

    // Background and noise

    public void TurnBackgroundOn(bool instant = false)
    {
        backgroundOn = true;
        if (Background != null) Background.enabled = true;
    }

    public void TurnBackgroundOff(bool instant = false)
    {
        backgroundOn = false;
        if (Background != null) Background.enabled = false;
    }

    // Noise over the screen moves from one level to the other over a second, looping back and forth if asked.
    public void FadeNoiseLoop(float from, float to, bool loop, bool unscaled)
    {
        noiseFrom = from;
        noiseTo = to;
        noiseLoop = loop;
        noiseTime = 0f;
        noise = from;
    }

    void UpdateNoise()
    {
        if (noiseFrom == noiseTo) return;
        noiseTime += Time.unscaledDeltaTime;
        float t = noiseLoop ? Mathf.PingPong(noiseTime, 1f) : Mathf.Clamp01(noiseTime);
        noise = Mathf.Lerp(noiseFrom, noiseTo, t);
    }

    // ASCII art and figlet text. Art is Resources/ASCII/<name>; art that is not there is blank.

    public string GetASCIIartByName(string name)
    {
        TextAsset art = Resources.Load<TextAsset>("ASCII/" + name);
        string text = art != null ? art.text.Replace("\r", "") : "";
        return text.Length > 0 ? text.TrimEnd('\n') : BlankArt(24, 10);
    }

    static string BlankArt(int width, int height)
    {
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < height; i++)
        {
            if (i > 0) sb.Append('\n');
            sb.Append(' ', width);
        }
        return sb.ToString();
    }

    // Pads every line of the art to the same width and centres it on the screen with leading spaces.
    public string GetPaddedAndCenteredAsciiArtByName(string name)
    {
        string[] lines = GetASCIIartByName(name).Split('\n');
        int width = 0;
        for (int i = 0; i < lines.Length; i++) width = Math.Max(width, lines[i].Length);
        string pad = new string(' ', Math.Max(0, resolutionX / 2 - width / 2));
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < lines.Length; i++)
        {
            if (i > 0) sb.Append('\n');
            sb.Append(pad).Append(lines[i].PadRight(width));
        }
        return sb.ToString();
    }

    // A text view of the art centred on (centerX, centerY).
    public SHGUItext GetCenteredAsciiArt(string name, int centerX, int centerY)
    {
        string art = GetASCIIartByName(name);
        return new SHGUItext(art, centerX - art.MaxLineLength() / 2, centerY - art.LineCount() / 2, 'w', false);
    }

    // Renders text in a figlet font read from Resources/Figlets/<font>: the font's first line is the glyph height
    // h, then each glyph is a line holding the character followed by h lines of its picture. A missing font, or
    // a character it lacks, gives the plain text.
    public string GetASCIIartFromFont(string text, FigletFontType font)
    {
        TextAsset asset = Resources.Load<TextAsset>("Figlets/" + font);
        if (asset == null || asset.text.Length == 0) return text;
        string[] data = asset.text.Replace("\r", "").Split('\n');
        int height;
        if (!int.TryParse(data[0].Trim(), out height) || height <= 0) return text;
        Dictionary<char, string[]> glyphs = new Dictionary<char, string[]>();
        for (int i = 1; i + height < data.Length; i += height + 1)
        {
            if (data[i].Length == 0) break;
            string[] glyph = new string[height];
            Array.Copy(data, i + 1, glyph, 0, height);
            glyphs[data[i][0]] = glyph;
        }
        StringBuilder[] rows = new StringBuilder[height];
        for (int r = 0; r < height; r++) rows[r] = new StringBuilder();
        foreach (char c in text)
        {
            string[] glyph;
            if (!glyphs.TryGetValue(c, out glyph) && !glyphs.TryGetValue(char.ToUpperInvariant(c), out glyph)) return text;
            int w = 0;
            for (int r = 0; r < height; r++) w = Math.Max(w, glyph[r].Length);
            for (int r = 0; r < height; r++) rows[r].Append(glyph[r].PadRight(w));
        }
        StringBuilder sb = new StringBuilder();
        for (int r = 0; r < height; r++)
        {
            if (r > 0) sb.Append('\n');
            sb.Append(rows[r].ToString().TrimEnd());
        }
        return sb.ToString();
    }

    // Shows the figlet text centred for the given time, outlined by a frame if asked, inside the parent view
    // (or on top of the screen when there is none).
    public void DisplayFiglet(string text, float time, FigletFontType font, bool withOutline, SHGUIview parent)
    {
        string art = GetASCIIartFromFont(text, font);
        SHGUItempview view = new SHGUItempview(time);
        view.dontDrawViewsBelow = false;
        view.x = GetCenterX(art);
        view.y = resolutionY / 2 - art.LineCount() / 2;
        if (withOutline)
        {
            view.AddSubView(new SHGUIrect(-2, -1, art.MaxLineLength() + 1, art.LineCount(), '0', ' ', 2));
            view.AddSubView(new SHGUIframe(-2, -1, art.MaxLineLength() + 1, art.LineCount(), 'w', null));
        }
        view.AddSubView(new SHGUItext(art, 0, 0, 'w', false));
        if (parent != null) parent.AddSubView(view);
        else AddViewOnTop(view);
    }

    // A chat window whose centre is at (x, y).
    public SHGUIchatpositioner GetCenteredChatWindow(string text, int x, int y, bool interactive = true, int width = 22)
    {
        SHGUIguruchatwindow chat = new SHGUIguruchatwindow(null);
        chat.SetAlign(SHAlign.Center);
        if (interactive) chat.SetInteractive();
        chat.SetWidth(width);
        chat.SetContent(text);
        chat.SetLabel("");
        chat.showInstructions = interactive;
        SHGUIchatpositioner positioner = new SHGUIchatpositioner(SHGUIchatposition.Center);
        positioner.x = x;
        positioner.y = y;
        positioner.AddChat(chat);
        return positioner;
    }

    // Apps and levels by name

    // Creates the SHGUIview subclass of that name and puts it on top; null when there is no such view class.
    public SHGUIview LaunchAppByName(string className)
    {
        Type type = Type.GetType(className);
        if (type == null || !typeof(SHGUIview).IsAssignableFrom(type))
        {
            Debug.LogWarning("SHGUI: no app named " + className);
            return null;
        }
        SHGUIview app = (SHGUIview)Activator.CreateInstance(type);
        AddViewOnTop(app);
        return app;
    }

    // Puts a level launcher on top: it plays the level's intermission, then loads the level's scene.
    public APPlaunchlevel LaunchLevelViaApp(LevelInfo level, float fadeInSpeed = 1f)
    {
        APPlaunchlevel app = new APPlaunchlevel(level);
        app.overrideFadeInSpeed = fadeInSpeed;
        AddViewOnTop(app);
        return app;
    }

    public APPlaunchlevel LaunchLevelViaApp(string sceneName)
    {
        return LaunchLevelViaApp(LevelSetup.GetLevelInfoBySceneFileName(sceneName));
    }

    // As LaunchLevelViaApp, through the tunnels-out intermission (the long one if asked).
    public APPlaunchlevel LaunchLevelAppTunnels(string sceneName, bool longTunnels, float fadeInSpeed = 1f)
    {
        APPlaunchlevel app = new APPlaunchlevel(LevelSetup.GetLevelInfoBySceneFileName(sceneName), longTunnels ? "INTERtunnelsOutLong" : "INTERtunnelsOut");
        app.overrideFadeInSpeed = fadeInSpeed;
        AddViewOnTop(app);
        return app;
    }

    // Plays one of the interface sounds through AudioManager on the interface mixer.
    public void PlaySound(SHGUIsound sound)
    {
        string clip = sound == SHGUIsound.incomingmessage ? "Sounds/Source/R_Terminal_IncomingMessage"
            : sound == SHGUIsound.noescape ? "Sounds/Source/R_Terminal_Error"
            : sound.ToString();
        if (AudioManager.Instance != null)
            AudioManager.Instance.PlayClip(AudioManager.AudioClips[clip], null, 1, AudioManager.Instance.mixerInterfaceSFX, 128, true, false, true);
    }
}
