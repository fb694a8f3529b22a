// The start: plays the engine player's part. Registers the game's scenes, loads the first one, runs the player loop at
// a fixed frame rate, draws the terminal screen and turns key presses into the engine stand-in's Input.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

static class Program
{
    const float FrameTime = 1f / 30f;
    const float LookSpeed = 0.2f;
    static readonly Dictionary<KeyCode, float> held = new Dictionary<KeyCode, float>();
    static readonly Dictionary<KeyCode, int> repeats = new Dictionary<KeyCode, int>();
    static readonly System.Collections.Concurrent.BlockingCollection<ConsoleKeyInfo> keys = new System.Collections.Concurrent.BlockingCollection<ConsoleKeyInfo>();

    static int Main(string[] args)
    {
        string log = Path.Combine(Application.persistentDataPath, "player.log");
        var writer = new StreamWriter(log, false) { AutoFlush = true };
        UnityEngine.Debug.Sink = (type, text) => writer.WriteLine(type + ": " + text);
        Scenes.Register();
        SceneManager.LoadNow(Scenes.First);
        Console.CancelKeyPress += (sender, e) => { e.Cancel = true; Application.Quit(); }; // Ctrl+C leaves through the loop's end
        Console.CursorVisible = false;
        // Keys are read on their own thread: Mono's Console.KeyAvailable misses the rest of a burst of keys (typed text).
        new Thread(() => { while (true) keys.Add(Console.ReadKey(true)); }) { IsBackground = true }.Start();
        Console.Clear();
        Console.Out.Write("\u001b[?7l"); // no line wrap: a terminal narrower than the screen cuts its rows
        var clock = Stopwatch.StartNew();
        try
        {
            while (!Application.quitRequested)
            {
                float start = (float)clock.Elapsed.TotalSeconds;
                ReadKeys(start);
                Engine.Step(FrameTime);
                Terminal.Draw();
                int wait = (int)((start + FrameTime - clock.Elapsed.TotalSeconds) * 1000);
                if (wait > 0) Thread.Sleep(wait);
            }
        }
        finally
        {
            Console.Out.Write("\u001b[?7h");
            Console.ResetColor();
            Console.CursorVisible = true;
            Console.Clear();
        }
        return 0;
    }

    // A terminal reports presses only: a tap is held for one frame, a key that repeats is held until its repeats stop.
    // Keys are read before releases, so a key whose repeat comes in this frame stays held (released and pressed again
    // in one frame, it would count as released).
    static void ReadKeys(float now)
    {
        while (keys.TryTake(out ConsoleKeyInfo k))
        {
            KeyCode code = Map(k);
            if (code != KeyCode.None)
            {
                if (!held.ContainsKey(code)) { Input.Press(code); repeats[code] = 0; }
                held[code] = now;
                repeats[code]++;
            }
            if (k.Key == ConsoleKey.Enter || k.Key == ConsoleKey.Backspace) Input.Type(k.Key == ConsoleKey.Enter ? "\r" : "\b"); // as the engine types them, whatever the terminal sends
            else if (k.KeyChar >= ' ') Input.Type(k.KeyChar.ToString());
        }
        foreach (KeyCode code in new List<KeyCode>(held.Keys))
            if (repeats[code] == 1 && held[code] < now || now - held[code] > 0.1f) { held.Remove(code); repeats.Remove(code); Input.Release(code); }
        // Looking: H/L turn, I/M tilt, as the mouse's axes while held (keys that no debug hotkey reads: K, G, J are).
        Input.SetAxis("Mouse X", Axis(KeyCode.L, KeyCode.H));
        Input.SetAxis("Mouse Y", Axis(KeyCode.I, KeyCode.M));
    }

    static float Axis(KeyCode plus, KeyCode minus)
    {
        return (held.ContainsKey(plus) ? LookSpeed : 0f) - (held.ContainsKey(minus) ? LookSpeed : 0f);
    }

    static KeyCode Map(ConsoleKeyInfo k)
    {
        switch (k.Key)
        {
            case ConsoleKey.UpArrow: return KeyCode.UpArrow;
            case ConsoleKey.DownArrow: return KeyCode.DownArrow;
            case ConsoleKey.LeftArrow: return KeyCode.LeftArrow;
            case ConsoleKey.RightArrow: return KeyCode.RightArrow;
            case ConsoleKey.Enter: return KeyCode.Return;
            case ConsoleKey.Escape: return KeyCode.Escape;
            case ConsoleKey.Backspace: return KeyCode.Backspace;
            case ConsoleKey.Tab: return KeyCode.Tab;
            case ConsoleKey.Spacebar: return KeyCode.Space;
            case ConsoleKey.F: return KeyCode.Mouse0; // attack (the primary mouse button)
            case ConsoleKey.C: return KeyCode.Mouse1; // throw (the secondary mouse button)
        }
        if (k.KeyChar == '`') return KeyCode.BackQuote;
        if (k.KeyChar == ']') return KeyCode.RightBracket; // the supersampled screenshot
        if (k.KeyChar == '+') return KeyCode.KeypadPlus; // the replay's screenshot
        if (k.Key >= ConsoleKey.F1 && k.Key <= ConsoleKey.F12) return KeyCode.F1 + (k.Key - ConsoleKey.F1);
        if (k.Key >= ConsoleKey.D0 && k.Key <= ConsoleKey.D9) return KeyCode.Alpha0 + (k.Key - ConsoleKey.D0);
        if (k.Key >= ConsoleKey.A && k.Key <= ConsoleKey.Z) return KeyCode.A + (k.Key - ConsoleKey.A);
        return KeyCode.None;
    }
}
