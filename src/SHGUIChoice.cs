/*
 * Shows a yes/no question box. The constructor centres the question, its background and its red
 * frame on column x, places the two answers a few rows below, and adds every piece as a subview.
 * highlightPosition is 0 for yes and 1 for no; the mouse row or the up/down keys set it, and it is
 * drawn as a bar. A click or enter runs the chosen callback, or a default action when none is set.
 */
using System;
using UnityEngine;

public class SHGUIchoice : SHGUIview {
    string questionString = "";
    SHGUItext yesView;
    SHGUItext noView;
    SHGUItext questionView;
    SHGUIrect backgroundView;
    SHGUIrect answerBgView;
    SHGUIframe answerFrame;
    SHGUIframe frameView;
    int highlightPosition;
    public SHGUIchoice(string question, int x, int y) {
        questionString = question;
        int a = 3;
        int b = question.MaxLineLength();
        // Centring uses half the widest line: with b = 20 and x = 40, the question starts at
        // column 29 and the frame spans columns 27 to 51.
        questionView = new SHGUItext(question, x - b / 2 - 1, y, 'r');
        yesView = new SHGUItext("SHGUIchoice.01.YES".T(), x - 2, y + 2 + a, 'w');
        // The no label shifts left by half its length minus one, so a two-character label lines up
        // with yes at x - 2.
        noView = new SHGUItext("SHGUIchoice.02.NO".T(), x - 2 - ("SHGUIchoice.02.NO".T().Length / 2 - 1), y + 3 + a, 'w');
        backgroundView = new SHGUIrect(x - b / 2 - 2, y, x + b / 2, y, '0', ' ', 2);
        frameView = new SHGUIframe(x - b / 2 - 3, y - 1, x + b / 2 + 1, y + question.LineCount(), 'r');
        answerBgView = new SHGUIrect(x - b / 2 - 2, y + 2 + a, x + b / 2, y + a + 3, '0', ' ', 2);
        answerFrame = new SHGUIframe(x - b / 2 - 2, y + 2 + a - 1, x + b / 2, y + a + 4, 'z');

        AddSubView(frameView);
        AddSubView(backgroundView);
        AddSubView(answerBgView);
        AddSubView(answerFrame);
        AddSubView(questionView);
        AddSubView(yesView);
        AddSubView(noView);
    }

    public override void Update() {
        base.Update();
    }

    public override void Redraw(int offx, int offy) {

        base.Redraw(offx, offy);
        // Paints a red background strip as wide as the widest question line on the highlighted
        // answer row. This works because noView.y is yesView.y + 1.
        for (int i = 0; i < questionString.MaxLineLength(); i++) {
            SHGUI.current.SetPixelBack('█', questionView.x + i, yesView.y + highlightPosition, 'r');
        }
    }

    System.Action CustomOnYes;
    public SHGUIchoice SetOnYes(Action action) {
        CustomOnYes = action;
        return this;
    }

    System.Action CustomOnNo;
    public SHGUIchoice SetOnNo(Action action) {
        CustomOnNo = action;
        return this;
    }

    public override void ReactToInputMouse(int x, int y, bool clicked, SHGUIinput scroll) {
        // Hovering over either answer row moves the highlight; any other row keeps the current
        // one, so a click elsewhere confirms the last highlighted answer.
        if (y == yesView.y) {
            highlightPosition = 0;
        } else if (y == noView.y) {
            highlightPosition = 1;
        }

        if (clicked) {
            if (highlightPosition == 0) {
                if (CustomOnYes == null) {
                    this.Kill();
                } else {
                    CustomOnYes();
                }
            } else if (highlightPosition == 1) {
                if (CustomOnNo == null) {
                    // With no custom no handler, the dialog closes at once, TerminalIn is saved as
                    // the menu start interpolator and the menu is launched.
                    this.KillInstant();
                    SaveManager.Instance.SetValue("menuStartInterpolator", "TerminalIn");
                    SHGUI.current.LaunchLevelAppTunnels("SHMenu", false);
                } else {
                    CustomOnNo();
                }
            }
        }

        base.ReactToInputMouse(x, y, clicked, scroll);
    }

    public override void ReactToInputKeyboard(SHGUIinput key) {
        if (key == SHGUIinput.enter) {
            if (highlightPosition == 0) {
                if (CustomOnYes == null) {
                    this.Kill();
                } else {
                    CustomOnYes();
                }
            } else if (highlightPosition == 1) {
                if (CustomOnNo == null) {
                    this.KillInstant();
                    SaveManager.Instance.SetValue("menuStartInterpolator", "TerminalIn");
                    SHGUI.current.LaunchLevelAppTunnels("SHMenu", false);
                } else {
                    CustomOnNo();
                }
            }
        }

        if (key == SHGUIinput.down) {
            highlightPosition++;
        }
        if (key == SHGUIinput.up) {
            highlightPosition--;
        }
        // Clamps the highlight to the two answers, so pressing up on yes or down on no leaves it
        // in place.
        if (highlightPosition > 1) {
            highlightPosition = 1;
        }
        if (highlightPosition < 0) {
            highlightPosition = 0;
        }
        base.ReactToInputKeyboard(key);
    }


}
