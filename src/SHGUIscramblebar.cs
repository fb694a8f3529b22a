/*
 * Shows a bar of glitch characters that thins out as progress falls. Positions holds the columns
 * still lit, and each redraw removes random entries until at most progress times length remain.
 * When progress reaches about zero and no columns are left, the bar shows a localized info text
 * once and stops drawing glyphs until Reset.
 */
using UnityEngine;
using System.Collections.Generic;
public class SHGUIscramblebar : SHGUIview
{
    public float currentProgress;
    public bool drawInfo = false;
    public int length = 32;

    /// <summary>
    /// Columns are only ever removed during redraws, so the bar never regrows until Reset refills
    /// it.
    /// </summary>
    private List<int> Positions;
    private SHGUItext infoText;
    private bool punchOnce = false;

    public SHGUIscramblebar(int X, int Y, int length)
    {
        Init();
        x = X;
        y = Y;
        this.length = length;
        string s = "SHGUIscramblebar.01.HOTSWITCH_READY".T();
        infoText = new SHGUItext(s, s.Length / 2 + 1, 0, 'w', false)
        {
            dontDrawViewsBelow = false,
            interactable = false,
            allowCursorDraw = false
        };
        AddSubView(infoText);
        infoText.hidden = true;
        Reset();
    }

    public override void Update()
    {
        base.Update();
    }

    public override void Redraw(int offx, int offy)
    {
        base.Redraw(offx, offy);
        if (hidden)
            return;

        if (drawInfo)
            return;

        // punchOnce ensures the info text is revealed only once per Reset.
        if (currentProgress < 0.001f && Positions.Count == 0 && punchOnce)
        {
            PunchIn();
            punchOnce = false;
            return;
        }
        int toLength = (int)(currentProgress * length);
        // With length 32 and progress 0.5, toLength is 16. If all 32 columns remain, 16 are
        // removed at random in this frame.
        int shortageOfPixels = Mathf.Clamp(Positions.Count - toLength, 0, Positions.Count);
        for (int i = 0; i < shortageOfPixels; i++)
            Positions.RemoveAt(Random.Range(0, Positions.Count));
        for (int i = 0; i < length; i++)
        {
            char c;
            if (Positions.Contains(i))
            {
                // Every lit column gets a new random glitch character on each frame.
                c = StringScrambler.GetGlitchChar();
                SHGUI.current.SetPixelFront(c, x + i, y, 'w');
            }
        }
    }

    /// <summary>
    /// Refills all columns, hides the text and the bar, and rearms the info reveal. Show must be
    /// called to display it again.
    /// </summary>
    public void Reset() //Essentially hides the bar
    {
        infoText.hidden = true;
        drawInfo = false;
        Positions = new List<int>();
        for (int i = 0; i < length; i++)
            Positions.Add(i);
        punchOnce = true;
        hidden = true;
        fade = 0;
    }
    public void PunchIn()
    {
        drawInfo = true;
        infoText.hidden = false;
    }

    public void Show()
    {
        hidden = false;
        fade = 1;
    }
}
