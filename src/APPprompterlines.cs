using UnityEngine;

/// <summary>
/// Full-screen typed text, '|' separating the lines, centred as a block; it stays endingDelay
/// seconds after the text is typed, then leaves. Esc leaves at once.
/// </summary>
public class APPprompterlines : SHGUIview
{
    public float endingDelay = 1f;
    public SHGUIprompter prompter;

    public APPprompterlines(string text)
    {
        Init();
        prompter = new SHGUIprompter(0, 0, 'w');
        prompter.SetInput(text.Replace('|', '\n'), true);
        prompter.interactable = false;
        AddSubView(prompter);
        x = SHGUI.current.GetCenterX(prompter.plainText);
        y = SHGUI.current.GetCenterY() - prompter.CountLines() / 2;
    }

    public override void Update()
    {
        base.Update();
        if (fadingOut || !prompter.IsFinished()) return;
        endingDelay -= Time.unscaledDeltaTime;
        if (endingDelay <= 0f) Kill();
    }

    public override void ReactToInputKeyboard(SHGUIinput key)
    {
        if (fadingOut) return;
        if (key == SHGUIinput.esc) Kill();
        else if (key == SHGUIinput.enter) prompter.Finish();
    }
}
