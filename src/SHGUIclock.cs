/*
 * Draws the local time as zero-padded HH:MM. It rebuilds the string and punches in only when the
 * hour or minute differs from the previous update.
 */
using System;
using System.Text;
using UnityEngine.UI;
using UnityEngine;

public class SHGUIclock : SHGUIview {
    DateTime lastDate;
    string clock = "";

    public SHGUIclock(int X, int Y, char col) {
        x = X;
        y = Y;
        SetColor(col);
        lastDate = DateTime.Now;
        RebuildClockString();
    }

    public override void Update() {
        base.Update();
        if (DateTime.Now.Hour != lastDate.Hour || DateTime.Now.Minute != lastDate.Minute) {
            this.PunchIn(0);
            RebuildClockString();
        }
        lastDate = DateTime.Now;

    }

    void RebuildClockString() {
        var k = new StringBuilder();
        k.Append(Fill(DateTime.Now.Hour + ""));
        k.Append(":");
        k.Append(Fill(DateTime.Now.Minute + ""));
        clock = k.ToString();
    }

    public override void Redraw(int offx, int offy) {
        if (hidden) {
            return;
        }
        // Right-aligned: the text ends just before column x, so x marks its right edge.
        SHGUI.current.DrawText(clock, x + offx - clock.Length, y + offy, color, fade);
    }

    /// <summary>
    /// Pads on the left with zeros up to len characters, so hour 7 becomes 07 and longer strings
    /// are left unchanged.
    /// </summary>
    string Fill(string s, int len = 2) {
        while (s.Length < len) {
            s = "0" + s;
        }
        return s;
    }
}
