using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The text over the game, on the "_TextOverlay" object (made on first use when the scene has
/// none): big words shown one after another, each for its own time in unscaled seconds; a static
/// big text and a timer line; the subtitle and uptitle lines with their queues; static sub- and
/// uptitles. Nothing is drawn here: what is on screen is kept in the read-only properties
/// (CurrentWord, Subtitle, Uptitle, ...) for the host to print. Inactive, it shows and advances
/// nothing.
/// </summary>
public class TextManager : MonoBehaviour
{
    // Seconds each queued subtitle or uptitle stays before the next one.
    public const float QueuedLineDuration = 2f;
    // Frame times add up with rounding errors; a time this close to its end counts as ended.
    const float Epsilon = 1e-4f;

    public static Font[] fonts;
    static TextManager instance;

    public bool Active = true;
    public bool AllowTextDisplay = true;
    public bool LoopSubtitles;
    public bool LoopUptitles;
    // When false the callers drive the sub/uptitle visibility themselves (HideStaticSubUptitles, UnhideStaticSubUptitles).
    public bool UpdateSubUpTitlesVisibility = true;
    public float currentAlpha = 1f;
    public GameObject Subtitle1;
    // The terminal's copy of the subtitle line; CreateSHGUITextView puts it on screen.
    public SHGUItext subtitleSHGUI = new SHGUItext("", 0, 0, 'w');

    class Entry { public OverlayWord word; public Action done; }
    readonly Queue<Entry> words = new Queue<Entry>();
    Entry current;
    float wordLeft;
    readonly Lines subtitles = new Lines(), uptitles = new Lines();
    bool staticHidden;
    string staticSubtitle = "", staticUptitle = "";

    public static TextManager THIS
    {
        get
        {
            if (instance == null) instance = new GameObject("_TextOverlay").AddComponent<TextManager>();
            return instance;
        }
    }

    public string CurrentWord { get { return Active && current != null ? current.word.text : null; } }
    public string StaticText { get; private set; }
    public bool StaticBlinking { get; private set; }
    public string Timer { get; private set; } = "";
    public string Subtitle { get { return Active ? subtitles.text : ""; } }
    public string Subtitle2 { get; private set; } = "";
    public string Uptitle { get { return Active ? uptitles.text : ""; } }
    public Color UptitleColor { get; private set; } = Color.white;
    public string StaticSubtitle { get { return staticHidden ? "" : staticSubtitle; } }
    public string StaticUptitle { get { return staticHidden ? "" : staticUptitle; } }

    void Awake()
    {
        instance = this;
        fonts = Enum.GetNames(typeof(TextOverlayFonts)).Select(n => Resources.Load<Font>("Fonts/" + n.Replace("Roboto", "Roboto-"))).ToArray();
        Transform sub = transform.Find("Subtitle1");
        Subtitle1 = sub != null ? sub.gameObject : new GameObject("Subtitle1");
        Subtitle1.transform.SetParent(transform, false);
    }

    void Update()
    {
        if (!Active) return;
        float dt = Time.unscaledDeltaTime;
        if (current != null && (wordLeft -= dt) <= Epsilon)
        {
            Action done = current.done;
            current = null;
            done?.Invoke();
        }
        NextWord();
        subtitles.Update(dt, LoopSubtitles);
        uptitles.Update(dt, LoopUptitles);
        subtitleSHGUI.text = subtitles.text;
        if (SHGUI.current != null) subtitleSHGUI.x = (SHGUI.current.resolutionX - subtitleSHGUI.text.Length) / 2;
    }

    void NextWord()
    {
        if (current != null || words.Count == 0 || !Active) return;
        current = words.Dequeue();
        wordLeft = current.word.Duration;
        currentAlpha = 1f;
        if (current.word.audio != null) AudioManager.Instance.PlayClip(current.word.audio, null, 1f, AudioManager.Instance.mixerInterfaceSFX);
    }

    // Words are queued behind the ones already waiting; the callback runs when the batch's last word has gone.
    public static void Display(OverlayWord[] batch, Action callback = null)
    {
        TextManager t = THIS;
        if (!t.AllowTextDisplay) return;
        if (batch.Length == 0) { callback?.Invoke(); return; }
        for (int i = 0; i < batch.Length; i++)
            t.words.Enqueue(new Entry { word = batch[i], done = i == batch.Length - 1 ? callback : null });
        t.NextWord();
    }

    // '|' separates the words shown in turn, ';' the lines of one word; each stays for duration seconds.
    public static void DisplayQuick(string text, float duration = OverlayWord.DefaultDuration)
    {
        DisplayQuick(text.Split('|'), false, duration);
    }

    // These words carry no sound of their own, so silent changes nothing here.
    public static void DisplayQuick(string[] texts, bool silent, float duration)
    {
        Display(texts.Select(w => new OverlayWord(w, duration)).ToArray());
    }

    public static void DisplaySUPERHOTBatch(float duration)
    {
        Display(new[]
        {
            new OverlayWord("SUPER", duration, AudioManager.AudioClips["Sounds/Source/super2"]).SetFont(TextOverlayFonts.RobotoThin),
            new OverlayWord("HOT", duration, AudioManager.AudioClips["Sounds/Source/hot2"]).SetFont(TextOverlayFonts.RobotoBold),
        });
    }

    public static void DisplayStatic(string text, bool blinking)
    {
        if (!THIS.AllowTextDisplay) return;
        THIS.StaticText = text;
        THIS.StaticBlinking = blinking;
    }

    public static void ClearStatic() { THIS.StaticText = null; }

    public static void SetStaticTimer(string text, bool visible) { THIS.Timer = visible ? text : ""; }

    // Shown at once (the queue is emptied first when clear is set); without overRide a running queue takes it in turn.
    public static void SetSubtitle(string text, bool overRide = false, bool clear = false) { THIS.SetLine(THIS.subtitles, text, overRide, clear); }

    public static void SetSubtitle1(string text, Vector3 position, bool overRide)
    {
        THIS.Subtitle1.transform.localPosition = position;
        SetSubtitle(text, overRide);
    }

    public static void SetSubtitle2(string text, bool overRide) { THIS.Subtitle2 = text; }

    public static void SetSHGUISubtitle(string text, bool overRide) { SetSubtitle(text, overRide); }

    // The stand-in has no fade, so instant changes nothing.
    public static void SetUptitle(string text, bool overRide = false, bool clear = false, bool instant = false) { THIS.SetLine(THIS.uptitles, text, overRide, clear); }

    public static void SetUptitleColor(Color color) { THIS.UptitleColor = color; }

    void SetLine(Lines lines, string text, bool overRide, bool clear)
    {
        if (!AllowTextDisplay) return;
        if (clear) lines.queue.Clear();
        if (!overRide && lines.queue.Count > 0) lines.queue.Add(text);
        else lines.Set(text);
    }

    public static void AddSubtitleToQueue(string text) { if (THIS.AllowTextDisplay) THIS.subtitles.queue.Add(text); }
    public static void AddUptitleToQueue(string text) { if (THIS.AllowTextDisplay) THIS.uptitles.queue.Add(text); }
    public static int SubtitleQueueLength() { return THIS.subtitles.queue.Count; }
    public static void ClearSubtitleQueue() { THIS.subtitles.queue.Clear(); }

    public static void ClearSubtitleSHGUIQueue()
    {
        ClearSubtitleQueue();
        THIS.subtitles.Set("");
    }

    public static void SetStaticSubtitle(string text) { THIS.staticSubtitle = text; }
    public static void SetStaticUptitle(string text) { THIS.staticUptitle = text; }
    public static void CleartaticSubtitle() { THIS.staticSubtitle = ""; }
    public static void ClearStaticUptitle() { THIS.staticUptitle = ""; }
    public void HideStaticSubUptitles() { staticHidden = true; }
    public void UnhideStaticSubUptitles() { staticHidden = false; }

    // Shows the localized text of a key as the subtitle; an empty key clears it.
    public void ShowSubtitle(string key) { SetSubtitle(string.IsNullOrEmpty(key) ? "" : key.T(), true, true); }

    public void CreateSHGUITextView()
    {
        subtitleSHGUI.y = SHGUI.current.resolutionY - 2;
        var view = new SHGUIview();
        view.interactable = false;
        view.dontDrawViewsBelow = false;
        view.AddSubView(subtitleSHGUI);
        SHGUI.current.AddViewOnTop(view);
    }

    public void ClearOnlyMainText()
    {
        words.Clear();
        current = null;
    }

    public void Clear()
    {
        ClearOnlyMainText();
        StaticText = null;
        Timer = Subtitle2 = staticSubtitle = staticUptitle = "";
        subtitles.queue.Clear();
        subtitles.Set("");
        uptitles.queue.Clear();
        uptitles.Set("");
    }

    public bool IsClean() { return current == null && words.Count == 0 && string.IsNullOrEmpty(StaticText); }
    public bool IsQueueEmpty() { return words.Count == 0; }

    // A subtitle or uptitle line: a set text stays until replaced; queued texts follow one another (looping when asked),
    // the last one leaving when its time is up.
    class Lines
    {
        public readonly List<string> queue = new List<string>();
        public string text = "";
        float left;
        bool queued;

        public void Set(string s)
        {
            text = s;
            queued = false;
            left = queue.Count > 0 ? QueuedLineDuration : 0f;
        }

        public void Update(float dt, bool loop)
        {
            if ((left -= dt) > Epsilon) return;
            if (queue.Count == 0)
            {
                if (queued) text = "";
                queued = false;
                return;
            }
            text = queue[0];
            queued = true;
            queue.RemoveAt(0);
            if (loop) queue.Add(text);
            left = QueuedLineDuration;
        }
    }
}
