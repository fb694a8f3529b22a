/*
 * Draws an animated tunnel of concentric character rectangles centred on the screen. The
 * constructor builds a random ring pattern and picks a scroll direction. Each Redraw paints the
 * rings from outermost to innermost, choosing each ring's character through an offset that steps
 * once every 0.04 s of unscaled time.
 */
using UnityEngine;

public class APPtunnel : SHGUIappbase
{
    public APPtunnel() : base("tunnel-app-by-nobody", true)
    {
        RegeneratePattern();

        direction = Random.value > 0.5f;
    }

    /// <summary>
    /// Builds three groups, each of 3 to 9 doubled characters followed by three spaces, and
    /// replaces the initializer's pattern. Counts of 3, 5 and 4 give 9 + 13 + 11 = 33 characters.
    /// </summary>
    void RegeneratePattern()
    {
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        for (int k = 3; k > 0; k--)
        {
            int count = Random.Range(3, 10);
            for (int i = 0; i < count; ++i)
            {
                char c = patternSource[Random.Range(0, patternSource.Length - 1)];
                builder.Append(c);
                builder.Append(c);
            }

            builder.Append("   ");
        }
        pattern = builder.ToString();
    }

    float timer = 0;
    int offset = 0;
    string pattern = "░▒▓█████▓▒░                        ";
    string patternSource = "█░▒▓    ";
    public bool direction = true;

    public override void Update()
    {
    }

    public override void Redraw(int offx, int offy)
    {
        float value = Random.value;

        int middleX = SHGUI.current.resolutionX / 2;
        int middleY = SHGUI.current.resolutionY / 2;

        for (int i = pattern.Length - 1; i >= 0; i--)
        {
            DrawRect(middleX, middleY, i * 4, i, pattern[GetPatternIndex(i)], 'z');
        }

        timer -= Time.unscaledDeltaTime;
        if (timer < 0)
        {
            timer = 0.04f;
            if (direction)
            {
                offset--;
            }
            else
            {
                offset++;
            }
        }
        RedrawAppGui(offx, offy);
    }

    /// <summary>
    /// Wraps ring plus offset into 0..Length-2 and folds negatives. With 33 characters, i=5 and
    /// offset=-40 give abs(-35 % 32) = 3.
    /// </summary>
    int GetPatternIndex(int i)
    {
        return Mathf.Abs((i + offset) % (pattern.Length - 1));
    }

    void DrawRect(int x, int y, int halfwidth, int halfheight, char c, char color)
    {
        for (int ck = x - halfwidth; ck < x + halfwidth; ck++)
        {
            for (int j = y - halfheight; j < y + halfheight; j++)
            {
                SHGUI.current.SetPixelFront(c, ck, j, color);
            }
        }
    }
}
