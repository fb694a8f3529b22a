/*
 * Draws a full-screen frame around an app whose ring pattern scrolls over time. The pattern string
 * is rebuilt at random on construction, and Redraw maps each cell's distance from the screen
 * centre to a pattern character through GetPatternIndex. A real-time timer nudges offset every
 * 0.04 s, with direction choosing which way the rings move.
 */
using System.Text;
using UnityEngine;

public class AppFrame : SHGUIappbase
{
    private float timer;

    private int offset;

    private string pattern = "░▒▓█████▓▒░                        ";

    private string patternSource = ".,\'";

    /// <summary>
    /// Starts at float.MaxValue, so it never runs out unless a caller lowers it.
    /// </summary>
    public float timeout = float.MaxValue;

    public bool direction = true;

    public AppFrame()
        : base("", true)
    {
        RegeneratePattern();
        direction = true;
        APPINSTRUCTION.hidden = true;
    }

    private void RegeneratePattern()
    {
        StringBuilder stringBuilder = new StringBuilder();
        // Three groups of one or two random characters, each followed by six spaces, give a
        // pattern 21 to 24 characters long.
        int groupsLeft = 3;
        while (groupsLeft > 0)
        {
            for (int groupLength = Random.Range(1, 3), j = 0; j < groupLength; j++)
            {
                char c = patternSource[Random.Range(0, patternSource.Length - 1)];
                stringBuilder.Append(c);
            }

            groupsLeft--;
            stringBuilder.Append("      ");
        }

        pattern = stringBuilder.ToString();
    }

    public override void Update()
    {
        // Uses unscaled time so a paused or slowed game still counts down.
        timeout -= Time.unscaledDeltaTime;
    }

    public override void Redraw(int offx, int offy)
    {
        float value = Random.value;
        int centerX = SHGUI.current.resolutionX / 2;
        int centerY = SHGUI.current.resolutionY / 2;
        int halfWidth = SHGUI.current.resolutionX / 2;
        int halfHeight = SHGUI.current.resolutionY / 2;
        for (int i = centerX - halfWidth; i < centerX + halfWidth; i++)
        {
            for (int j = centerY - halfHeight; j < centerY + halfHeight; j++)
            {
                // The vertical offset is doubled because text cells are taller than wide. A cell 3
                // right and 2 below the centre gives the vector (3, 4) and magnitude 5.
                int magnitude = (int)new Vector2(i - centerX, (j - centerY) * 2).magnitude;
                char c = pattern[GetPatternIndex(magnitude)];
            }
        }

        timer -= Time.unscaledDeltaTime;
        if (timer < 0f)
        {
            // Offset moves by one step every 0.04 s of real time, decreasing while direction is
            // true and increasing otherwise.
            timer = 0.04f;
            if (!direction)
            {
                offset++;
            }
            else
            {
                offset--;
            }
        }

        RedrawAppGui(offx, offy);
    }

    private int GetPatternIndex(int i)
    {
        // Abs is needed because a negative offset makes C#'s remainder negative; for example, with
        // a pattern length of 21, i = 5 and offset = -10 gives -5 % 20 = -5, which becomes index
        // 5.
        return Mathf.Abs((i + offset) % (pattern.Length - 1));
    }

    private void DrawRect(int x, int y, int halfwidth, int halfheight, char c, char color)
    {
        // Upper bounds are exclusive, so the filled area is 2*halfwidth by 2*halfheight cells.
        for (int i = x - halfwidth; i < x + halfwidth; i++)
        {
            for (int j = y - halfheight; j < y + halfheight; j++)
            {
                SHGUI.current.SetPixelFront(c, i, j, color);
            }
        }
    }

    public override void ReactToInputKeyboard(SHGUIinput key)
    {
        base.ReactToInputKeyboard(key);
    }

    public override void ReactToInputMouse(int x, int y, bool clicked, SHGUIinput scroll)
    {
        // Mouse input is not passed to the base class, so the frame does not react to the mouse.
        bool wasFadingOut = fadingOut;
    }
}
