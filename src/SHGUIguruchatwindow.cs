using System;
using UnityEngine;

/// <summary>
/// A chat bubble: a frame around typed text (SHGUIprompter markup; ^F&lt;c&gt; at the start colours
/// the frame), with a label on the frame. It is finished when the text is typed out and, if
/// interactive, the player has confirmed it.
/// </summary>
public class SHGUIguruchatwindow : SHGUIview
{
    public SHGUIprompter textElement;
    public SHGUIview frameElement;
    public SHGUItext labelElement;
    public SHGUItext instructionsElement;
    SHGUIview backElement;
    public bool finished;
    public bool showInstructions = true;
    public bool isInteractive;
    public int width;
    public int height;
    public int desiredWidth = 22;
    public string message = "";
    public SHAlign align = SHAlign.Left;
    Action onFinished;
    bool confirmed;
    float linger = 0.5f;

    public SHGUIguruchatwindow(Action onFinished = null)
    {
        Init();
        this.onFinished = onFinished;
        textElement = new SHGUIprompter(2, 1, 'w');
        textElement.interactable = false;
        labelElement = new SHGUItext("", 2, 0, 'z', false);
        instructionsElement = new SHGUItext("", 0, 0, 'z', false);
        instructionsElement.hidden = true;
        Rebuild();
    }

    public SHGUIguruchatwindow SetContent(string content)
    {
        textElement.maxLineLength = desiredWidth;
        textElement.SetInput(content, true);
        message = textElement.plainText;
        Rebuild();
        if (textElement.frameColor != '\0') frameElement.SetColorRecursive(textElement.frameColor);
        return this;
    }

    public SHGUIguruchatwindow SetWidth(int w)
    {
        desiredWidth = w;
        textElement.maxLineLength = w;
        Rebuild();
        return this;
    }

    public SHGUIguruchatwindow SetLabel(string label)
    {
        labelElement.text = label ?? "";
        Rebuild();
        return this;
    }

    public SHGUIguruchatwindow SetAlign(SHAlign align)
    {
        this.align = align;
        textElement.centerLines = align == SHAlign.Center;
        return this;
    }

    // The player confirms the typed text with a key before the window counts as finished.
    public SHGUIguruchatwindow SetInteractive()
    {
        isInteractive = true;
        interactable = true;
        return this;
    }

    public SHGUIguruchatwindow ShowInstantPunchIn()
    {
        textElement.Finish();
        PunchIn(1f);
        return this;
    }

    public SHGUIprompter GetPrompter()
    {
        return textElement;
    }

    // Sizes the frame to the text: two columns of margin each side, a row above and below.
    void Rebuild()
    {
        char frameColor = frameElement != null ? frameElement.color : 'z';
        width = System.Math.Max(textElement.GetLineLength(), labelElement.text.Length + 2) + 3;
        height = textElement.CountLines() + 1;
        if (frameElement == null)
        {
            AddSubView(textElement);
            AddSubView(labelElement);
            AddSubView(instructionsElement);
        }
        else
        {
            RemoveView(frameElement);
            RemoveView(backElement);
        }
        backElement = AddSubViewBottom(new SHGUIrect(1, 1, width - 1, height - 1, '0', ' ', 0));
        frameElement = AddSubViewBottom(new SHGUIframe(0, 0, width, height, frameColor, null));
        instructionsElement.x = width - 1;
        instructionsElement.y = height;
    }

    public override void Update()
    {
        base.Update();
        if (finished || !textElement.IsFinished()) return;
        if (isInteractive)
        {
            if (showInstructions && instructionsElement.hidden)
            {
                instructionsElement.text = LocalizationManager.Instance.GetLocalized("press any key");
                instructionsElement.x = width - 1;
                instructionsElement.GoFromRight();
                instructionsElement.hidden = false;
                instructionsElement.PunchIn(0f);
            }
            if (!confirmed) return;
        }
        else
        {
            linger -= Time.unscaledDeltaTime;
            if (linger > 0f) return;
        }
        finished = true;
        instructionsElement.hidden = true;
        if (onFinished != null) onFinished();
    }

    public override void ReactToInputKeyboard(SHGUIinput key)
    {
        if (fadingOut || key == SHGUIinput.none) return;
        if (!textElement.IsAlmostFinished())
        {
            // The player types an interactive prompter's text key by key; other text shows whole at a key.
            if (textElement.interactive) textElement.ReactToInputKeyboard(key);
            else textElement.Finish();
            return;
        }
        // Once typed out, Enter or any other key sends the text, as the window's "press any key" says.
        if (isInteractive && textElement.IsFinished() && (key == SHGUIinput.enter || key == SHGUIinput.any))
            confirmed = true;
    }

    public override void ReactToInputMouse(int x, int y, bool clicked, SHGUIinput scroll)
    {
        if (clicked) ReactToInputKeyboard(SHGUIinput.enter);
    }
}
