using System;
using UnityEngine;

/// <summary>
/// The in-level console prompt (CURRENT): types prompter markup through an SHGUIprompter, baseSpeed
/// characters a second; once typed, the line the player enters goes to thisExecuteCallback on Enter
/// (an empty line only when waitForActualInput is off). With decay on, a finished text leaves the
/// screen after DecayTime seconds.
/// </summary>
public class Prompter : MonoBehaviour
{
    public static Prompter CURRENT;
    public const float DecayTime = 5f;

    public bool silent;
    public bool decay;
    public bool waitForActualInput = true;
    public float baseSpeed = 20f;
    public Action<string> thisExecuteCallback;

    SHGUIprompter view;
    string typed = "";
    float finishedFor;

    void Awake()
    {
        CURRENT = this;
    }

    public void DisplayText(ConsoleString text, bool clear)
    {
        DisplayText(text.GetText(), clear);
    }

    public void DisplayText(string text, bool clear)
    {
        if (clear) ClearInstant();
        string shown = view != null ? view.plainText : "";
        ClearInstant();
        view = new SHGUIprompter(0, 0, 'w') { muteSounds = silent, writingSpeed = Math.Max(1, Mathf.RoundToInt(baseSpeed / 30f)) };
        view.SetInput(shown + text);
        SHGUI.current.AddViewOnTop(view);
        typed = "";
        finishedFor = 0f;
    }

    public void ShowInstant()
    {
        if (view != null) view.Finish();
    }

    public void ClearInstant()
    {
        if (view != null) view.KillInstant();
        view = null;
    }

    void Update()
    {
        if (view == null || !view.IsFinished()) return;
        finishedFor += Time.unscaledDeltaTime;
        if (decay && finishedFor > DecayTime) ClearInstant();
        if (thisExecuteCallback == null) return;
        foreach (char c in Input.inputString)
        {
            if (c == '\b') typed = typed.Length > 0 ? typed.Substring(0, typed.Length - 1) : "";
            else if (c != '\r' && c != '\n') typed += c;
            else if (typed.Length > 0 || !waitForActualInput)
            {
                string line = typed;
                typed = "";
                thisExecuteCallback(line);
            }
        }
    }
}
