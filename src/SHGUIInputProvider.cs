/*
 * Shows a one-line prompt of a question and the current answer, waits for one key, and reports it
 * through callbacks. The constructor lays out a background, frame, question and answer around
 * column x and row y. While any key is down, Update checks every KeyCode: exit keys call the exit
 * callback, other non-joystick keys go to the key-pressed callback, and either way the view kills
 * itself. Both callbacks must be set with the chaining setters first, since Update invokes them
 * directly.
 */
using System;
using System.Linq;
using UnityEngine;

public class SHGUIInputProvider : SHGUIview
{
    SHGUItext questionView;
    SHGUItext answerView;
    SHGUIrect backgroundView;
    SHGUIrect answerBgView;
    SHGUIframe answerFrame;
    SHGUIframe frameView;
    string inputString = " ";
    Action<string> OnKeyPressed;
    public delegate void kw();
    kw Exit;

    public SHGUIInputProvider(string question, string c, int x, int y)
    {
        inputString = c;
        dontDrawViewsBelow = false;
        // The layout is centered on x by the question length. For a 10-character question at x =
        // 40, the question starts at 29, the answer at 40, the background spans 28 to 50 and the
        // frame spans 27 to 51.
        questionView = new SHGUItext(question, x-question.Length / 2 - 6, y, 'r', false);
        answerView = new SHGUItext(inputString.ToUpper(), x+question.Length / 2 - 5, y, 'w', false);
        backgroundView = new SHGUIrect(x - (question.Length + 11) / 2 -2, y, x + (question.Length + 11) / 2, y, '0', ' ', 2);
        frameView = new SHGUIframe(x - (question.Length + 11) / 2 - 3, y - 1, x + (question.Length + 11) / 2+1, y + 1, 'r',null);
        AddSubView(backgroundView);
        AddSubView(frameView);
        AddSubView(questionView);
        AddSubView(answerView);
        Input.ResetInputAxes();
        allowCursorDraw = false;
        // Sets the blink deadline one second ahead for Redraw.
        tickTime = Time.unscaledTime + 1;
    }
    public override void Update()
    {
        if (Input.anyKey)
        {
            foreach (KeyCode k in System.Enum.GetValues(typeof(KeyCode)))
            {
                if (Input.GetKey(k))
                {
                    // Escape exits, and so does any joystick code whose name contains Button1,
                    // which includes names such as Joystick1Button10.
                    if (k == KeyCode.Escape || (k.ToString().Contains("Button1") && k.ToString().Contains("Joystick")))
                    {
                        Exit();
                        Kill();
                    }
                    else
                    {
                        if (k.ToString().Contains("Joystick") == false)
                        {
                            // The key's enum name, such as Space, becomes the answer and is shown
                            // in uppercase.
                            inputString = k.ToString();
                            answerView.text = inputString.ToUpper();
                            OnKeyPressed(inputString);
                            Kill();
                        }
                    }
                }
            }
        }
        base.Update();
    }
    float tickTime;
    public override void Redraw(int offx, int offy)
    {
        base.Redraw(offx, offy);
        // The red block is drawn over the answer while more than half a second remains. Once that
        // drops to half a second or less, the deadline moves a full second ahead and the block is
        // skipped for that frame.
        if (tickTime - Time.unscaledTime > 0.5f)
        {
            SHGUI.current.SetPixelBack('█', answerView.x, answerView.y, 'r');
        }
        else
        {
            if (tickTime - Time.unscaledTime > 0)
            {
                tickTime = Time.unscaledTime + 1;
            }
        }
    }
    public SHGUIInputProvider SetOnKeyPressed(Action<string> action)
    {
        OnKeyPressed = action;
        return this;
    }
    public SHGUIInputProvider SetOnExit(kw exit)
    {

        Exit = exit;
        return this;
    }
}
