// Stand-in for UnityEngine.Input: keys and mouse as the host (or a test) feeds them, read by the game each frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> pressedSinceFrame = new HashSet<KeyCode>(), releasedSinceFrame = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static string typed = "";

        public static string inputString { get; private set; } = "";
        public static Vector3 mousePosition { get; set; }
        public static Vector2 mouseScrollDelta { get; set; }
        public static bool anyKey { get { return held.Count > 0; } }

        // Feeding, from the host: a key goes down or up, text is typed, an axis (e.g. "Mouse X") moves.
        public static void Press(KeyCode key) { pressedSinceFrame.Add(key); }
        public static void Release(KeyCode key) { releasedSinceFrame.Add(key); }
        public static void Type(string text) { typed += text; }
        public static void SetAxis(string name, float value) { axes[name] = value; }

        internal static void BeginFrame()
        {
            down.Clear(); up.Clear();
            foreach (KeyCode k in pressedSinceFrame) { if (held.Add(k)) down.Add(k); }
            foreach (KeyCode k in releasedSinceFrame) { if (held.Remove(k) || down.Contains(k)) up.Add(k); }
            pressedSinceFrame.Clear(); releasedSinceFrame.Clear();
            inputString = typed; typed = "";
        }
        internal static void Reset() { held.Clear(); down.Clear(); up.Clear(); pressedSinceFrame.Clear(); releasedSinceFrame.Clear(); axes.Clear(); typed = inputString = ""; }

        public static bool GetKey(KeyCode key) { return held.Contains(key) || down.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
        public static bool GetKey(string name) { return GetKey(Parse(name)); }
        public static bool GetKeyDown(string name) { return GetKeyDown(Parse(name)); }
        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
        /// <summary>
        /// An axis that was never set reads as 0 in this stub, where Unity throws an
        /// ArgumentException for an axis that is not set up in the Input Manager.
        /// </summary>
        public static float GetAxisRaw(string name) { return axes.TryGetValue(name, out float v) ? v : 0f; }
        public static void ResetInputAxes() { held.Clear(); down.Clear(); up.Clear(); axes.Clear(); }

        static KeyCode Parse(string name)
        {
            if (name.Length == 1 && name[0] < 128) return (KeyCode)char.ToLowerInvariant(name[0]);
            return (KeyCode)System.Enum.Parse(typeof(KeyCode), name.Replace(" ", ""), true);
        }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32, Exclaim = 33,
        DoubleQuote = 34, Hash = 35, Dollar = 36, Ampersand = 38, Quote = 39, LeftParen = 40, RightParen = 41, Asterisk = 42,
        Plus = 43, Comma = 44, Minus = 45, Period = 46, Slash = 47,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Colon = 58, Semicolon = 59, Less = 60, Equals = 61, Greater = 62, Question = 63, At = 64,
        LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94, Underscore = 95, BackQuote = 96,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadPeriod = 266, KeypadDivide = 267, KeypadMultiply = 268, KeypadMinus = 269, KeypadPlus = 270, KeypadEnter = 271, KeypadEquals = 272,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Insert = 277, Home = 278, End = 279, PageUp = 280, PageDown = 281,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13, F14, F15,
        Numlock = 300, CapsLock = 301, ScrollLock = 302, RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306,
        RightAlt = 307, LeftAlt = 308, RightCommand = 309, LeftCommand = 310, LeftWindows = 311, RightWindows = 312, AltGr = 313,
        Help = 315, Print = 316, SysReq = 317, Break = 318, Menu = 319,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6
    }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; } = true;
    }
    public enum CursorLockMode { None, Locked, Confined }

    public static class Screen
    {
        /// <summary>
        /// Width and height can be set here and start at 1920 by 1080, where Unity's Screen.width
        /// and Screen.height are read-only and report the real window.
        /// </summary>
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
        public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }
        /// <summary>
        /// The list of resolutions is fixed at these two modes, and currentResolution always
        /// reports 60 Hz, where Unity lists and reports the display's actual modes.
        /// </summary>
        public static Resolution[] resolutions { get; } =
        {
            new Resolution { width = 1280, height = 720, refreshRate = 60 },
            new Resolution { width = 1920, height = 1080, refreshRate = 60 },
        };
    }
    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
        public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
    }
}
