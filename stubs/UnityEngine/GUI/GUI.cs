// Stand-in for UnityEngine.GUI (immediate-mode GUI): the calls draw nothing on this machine, a button is never clicked;
// the skin keeps its styles, which callers edit and later calls read.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GUI
    {
        public static GUISkin skin { get; set; } = new GUISkin();

        public static void Label(Rect position, string text) { }
        public static void Label(Rect position, string text, GUIStyle style) { }
        public static void Box(Rect position, string text, GUIStyle style) { }
        public static bool Button(Rect position, string text) { return false; }
    }

    public class GUISkin : ScriptableObject
    {
        readonly Dictionary<string, GUIStyle> styles = new Dictionary<string, GUIStyle>();

        // The skin's styles by name ("Label", "Box", ...): one shared style per name.
        public GUIStyle GetStyle(string styleName)
        {
            if (!styles.TryGetValue(styleName, out GUIStyle s)) styles[styleName] = s = new GUIStyle { name = styleName };
            return s;
        }
    }

    public class GUIStyle
    {
        public string name { get; set; } = "";
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public TextAnchor alignment { get; set; }
        public bool wordWrap { get; set; }
        public float lineHeight { get { return TextMetrics.LineHeight(fontSize); } }
    }

    // Text measures for the stand-in's text parts: a plain fixed-pitch estimate from the font size
    // (0 means the font's default size).
    static class TextMetrics
    {
        const int DefaultSize = 16;
        static int Size(int fontSize) { return fontSize > 0 ? fontSize : DefaultSize; }
        internal static float LineHeight(int fontSize) { return Mathf.Round(Size(fontSize) * 1.15f); }
        internal static Vector2 Measure(string text, int fontSize)
        {
            string[] lines = (text ?? "").Split('\n');
            int longest = 0;
            foreach (string l in lines) longest = System.Math.Max(longest, l.Length);
            return new Vector2(longest * Size(fontSize) * 0.6f, text == "" || text == null ? 0f : lines.Length * LineHeight(fontSize));
        }
    }

    // Stand-in for UnityEngine.Event: the event being handled in an OnGUI pass (null outside one).
    public class Event
    {
        public static Event current { get; set; }
        public EventType type { get; set; }
    }

    public enum EventType
    {
        MouseDown = 0, MouseUp = 1, MouseMove = 2, MouseDrag = 3, KeyDown = 4, KeyUp = 5, ScrollWheel = 6, Repaint = 7, Layout = 8,
        Ignore = 11, Used = 12
    }
}
