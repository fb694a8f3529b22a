/*
 * Draws an animated column of block glyphs. Each row shows one character from a 26-glyph string
 * that is rotated by one position at random intervals, creating a scrolling pattern. Rows can drop
 * out at random when Fill is below 1, becoming transparent or being left undrawn. Each drawn cell
 * also has its back layer cleared.
 */
using System;
using UnityEngine;
public class SHGUIScrambHotswitch : SHGUIview
{
    /// <summary>
    /// Chance per row per frame that the row is drawn normally. At 1, no row is gapped.
    /// </summary>
    public float Fill = 1;
    public bool FillGapsWithTransparency = true;
    private int startx, starty, endx, endy; // Start and end position 
    public bool allowSecretDisplay = true;
    private float moveDelay = 0;
    private bool currentDir = false;
    private string currentScramble = "▀▄█";
    private int secretIndex = 0;

    private string scrabmleSource = "▀▄█▌░▒▓■▪";

    public SHGUIScrambHotswitch(int Startx, int Starty, int Endx, int Endy)
    {
        Init();
        this.startx = Startx;
        this.starty = Starty;
        this.endx = Endx;
        this.endy = Endy;
        color = 'w';
        RegenerateCarpet();
        currentDir = (UnityEngine.Random.value > 0.5f);
        // Rotation direction is set here and not changed by any other code in the class.
        currentDir = true;
    }

    /// <summary>
    /// Builds a string of exactly 26 glyphs. Random.Range with ints excludes its upper bound, so
    /// the final character of the source is never picked.
    /// </summary>
    private void RegenerateCarpet()
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        int newLength = UnityEngine.Random.Range(2, 30);
		newLength = 26;
        bool isCube = true;
        for (int i = 0; i < newLength; i++)
        {
            isCube = !isCube;
            isCube = true;       
            if (isCube)
                sb.Append(scrabmleSource[UnityEngine.Random.Range(0,scrabmleSource.Length-1)]);
            else
                sb.Append(' ');
        }
        currentScramble = sb.ToString();
    }


    public override void Redraw(int offx, int offy)
    {
        if (hidden)
            return;
        int tempStartX = 0;
        int tempEndX = (int)(endx);
        int tempStartY = 0;
        int tempEndY = (int)(endy);

        // The timer uses unscaled time, so the animation keeps running while game time is paused.
        moveDelay -= Time.unscaledDeltaTime;
        if (moveDelay < 0)
        {
            // Once the 0.01 second delay has passed, there is a 62 percent chance to rotate the
            // string by one glyph. When currentDir is true, the first glyph moves to the end.
            if (UnityEngine.Random.value <= 0.62f)
            {
                if (currentDir)
                {
                    char c = currentScramble[0];
                    currentScramble = currentScramble.Remove(0, 1);
                    currentScramble = currentScramble + c;
                }
                else
                {
                    char c = currentScramble[currentScramble.Length - 1];
                    currentScramble = currentScramble.Remove(currentScramble.Length - 1, 1);
                    currentScramble = c + currentScramble;
                }
            }
            moveDelay = 0.01f;
        }
        int counter = 0;
        for (int j = tempStartY; j <= tempEndY; j++)
        {
            counter++;
            // counter is incremented before use, so row 0 shows the glyph at index 1, and the
            // pattern wraps every 26 rows.
            char c = currentScramble[counter % currentScramble.Length];
            char newColor = color;
            char newScramble = ' ';
            newColor = color;
            newScramble = c;


            if (UnityEngine.Random.value > Fill)
            {
                newColor = 't';
                newScramble = '█';
                // With transparency filling off, a gapped row is skipped entirely, including its
                // back-layer clear.
                if (!FillGapsWithTransparency)
                    continue;
                
            }

            
            // Columns run from 0 to endx inclusive.
            for (int i = tempStartX; i <= tempEndX; i++)
            {
                char pixColor = newColor;
                char pix = newScramble;
                if (currentScramble[counter % currentScramble.Length] == 'A')
                    SHGUI.current.SetPixelFront('█', i, j, FillGapsWithTransparency ? 't' : 'w');
                else
                    SHGUI.current.SetPixelFront(pix, i, j, pixColor);
                SHGUI.current.SetPixelBack(' ', i, j, '0');
            }
        }
    }

}
