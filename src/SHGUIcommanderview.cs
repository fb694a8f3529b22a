/*
 * Buttons hold their absolute index in buttons; Layout turns that into a row using firstRow, and
 * hides rows outside the frame. Keys and mouse both go through Select, which clamps the index and
 * scrolls the window before relaying out. Redraw draws both frames, the shortened path, the
 * selected button's data and the notices, then the buttons.
 */
using System.Collections.Generic;

/// <summary>
/// The piOS file commander: a framed list of rows (folders, files, settings) with the current path
/// on its top edge, and beside it a panel with the highlighted row's description, a transfer notice
/// and the exploit-update notice. Up/down move the highlight (the list scrolls), Enter runs the
/// row, Esc closes the view when it is a subfolder.
/// </summary>
public class SHGUIcommanderview : SHGUIview
{
    /// <summary>
    /// Column edges of the list and info frames relative to the view, and the number of visible
    /// list rows between the frame edges.
    /// </summary>
    const int ListLeft = 3, ListRight = 25, InfoLeft = 27, InfoRight = 78, Rows = 22;

    public string path = "C:\\";
    public List<SHGUIcommanderbutton> buttons = new List<SHGUIcommanderbutton>();
    public bool ShowExploitUpdatedNotification;
    public bool closeOnEsc;
    public string transferInfo;
    public int selected;
    /// <summary>
    /// Index of the button shown in the top row.
    /// </summary>
    int firstRow;

    public void AddButtonView(SHGUIcommanderbutton button)
    {
        AddSubView(button);
        buttons.Add(button);
        button.list = this;
        // A new button is highlighted only if its index equals selected, which starts at 0.
        button.highlighted = buttons.Count - 1 == selected;
        Layout();
    }

    public void AddTransferInfo(string text)
    {
        transferInfo = text;
    }

    public void Select(int index)
    {
        if (buttons.Count == 0) return;
        buttons[selected].highlighted = false;
        // Clamps to the first and last button, so up at the top or down at the bottom keeps the
        // same row.
        selected = index < 0 ? 0 : index >= buttons.Count ? buttons.Count - 1 : index;
        buttons[selected].highlighted = true;
        if (selected < firstRow) firstRow = selected;
        // Scrolls just enough to show the selection. For example, selected 25 with firstRow 0 sets
        // firstRow to 4, which puts that button on row 1 + 25 - 4 = 22, the last visible row.
        if (selected >= firstRow + Rows) firstRow = selected - Rows + 1;
        Layout();
    }

    void Layout()
    {
        for (int i = 0; i < buttons.Count; i++)
        {
            buttons[i].x = ListLeft + 1;
            buttons[i].y = 1 + i - firstRow;
            // Rows 1 to 22 lie inside the frame; rows 0 and 23 are its edges.
            buttons[i].hidden = buttons[i].y < 1 || buttons[i].y > Rows;
        }
    }

    public override void ReactToInputKeyboard(SHGUIinput key)
    {
        if (fadingOut) return;
        // Esc does not return here; with buttons it matches none of the branches below.
        if (key == SHGUIinput.esc && closeOnEsc) Kill();
        if (buttons.Count == 0) return;
        if (key == SHGUIinput.up) Select(selected - 1);
        else if (key == SHGUIinput.down) Select(selected + 1);
        else if (key == SHGUIinput.enter) buttons[selected].Run();
    }

    public override void ReactToInputMouse(int mx, int my, bool clicked, SHGUIinput scroll)
    {
        if (fadingOut) return;
        for (int i = 0; i < buttons.Count; i++)
        {
            SHGUIcommanderbutton b = buttons[i];
            // Hit test over the button's row and SHGUIcommanderbutton.Width columns from its left
            // edge.
            if (b.hidden || my != y + b.y || mx < x + b.x || mx >= x + b.x + SHGUIcommanderbutton.Width) continue;
            Select(i);
            // Hovering only moves the selection; a click also runs the button.
            if (clicked) b.Run();
        }
        base.ReactToInputMouse(mx, my, clicked, scroll);
    }

    public override void Redraw(int offx, int offy)
    {
        if (hidden) return;
        int ox = offx + x, oy = offy + y;
        Frame(ox + ListLeft, oy, ox + ListRight, oy + Rows + 1);
        Frame(ox + InfoLeft, oy, ox + InfoRight, oy + Rows + 1);
        // The limit is 18 characters, so a longer path shows "..." plus its last 15 characters, 18
        // in all.
        string shown = path.Length > ListRight - ListLeft - 4 ? "..." + path.Substring(path.Length - (ListRight - ListLeft - 7)) : path;
        SHGUI.current.DrawText(shown, ox + ListLeft + 2, oy, 'w', fade);
        // 78 - 27 - 3 = 48 columns for the wrapped text.
        int width = InfoRight - InfoLeft - 3;
        if (buttons.Count > 0)
            SHGUI.current.DrawText(SHGUItext.BreakText(buttons[selected].data, width), ox + InfoLeft + 2, oy + 2, 'w', fade, ' ', false, true);
        if (ShowExploitUpdatedNotification)
            SHGUI.current.DrawText("SHGUIcommanderview.EXPLOIT_UPDATED".T(), ox + InfoLeft + 2, oy + Rows - 6, 'r', fade);
        if (!string.IsNullOrEmpty(transferInfo))
            SHGUI.current.DrawText(SHGUItext.BreakText(transferInfo, width), ox + InfoLeft + 2, oy + Rows - 4, 'y', fade, ' ', false, true);
        base.Redraw(offx, offy);
    }

    void Frame(int left, int top, int right, int bottom)
    {
        // Draws horizontal lines on the top and bottom rows and vertical lines down both sides
        // between them.
        SHGUI.current.DrawLine("┌─┐", left, right, top, true, 'z', fade);
        SHGUI.current.DrawLine("└─┘", left, right, bottom, true, 'z', fade);
        SHGUI.current.DrawLine("│││", top + 1, bottom - 1, left, false, 'z', fade);
        SHGUI.current.DrawLine("│││", top + 1, bottom - 1, right, false, 'z', fade);
    }
}
