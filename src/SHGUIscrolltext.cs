/*
 * Scrolls a string through a fixed window of maxChars characters, wrapping around the end of the
 * text. Update advances the offset by one every stepTime seconds of unscaled time, but only once
 * the view has faded in and scrolling is enabled. Redraw draws each character with probability
 * fade, so the text dissolves in and out.
 */
using UnityEngine;



public class SHGUIscrolltext : SHGUIview
{
    public string text;
    public int currentTextOffset = 0;
    public float stepTime = 0.2f;
    public float stepWaiter = 0.2f;
    public int maxChars = 8;
    public bool scroll = true;

    public SHGUIscrolltext( string Text, int X, int Y, char Col, int maxChars=8)
    {
        Init();
        text = Text;
        x = X;
        y = Y;
        this.maxChars = maxChars;
        SetColor(Col);
    }

    public SHGUIscrolltext RandomizeStartOffset()
    {
        // The offset is chosen from 0 up to the text length minus one.
        currentTextOffset = UnityEngine.Random.Range(0, text.Length);
        return this;
    }

    public SHGUIscrolltext SetToNoScroll()
    {
        scroll = false;
        return this;
    }

    public override void Update()
    {
        // Nothing updates, including subviews, until the fade-in is nearly complete.
        if(fade <0.99)
        {
            return;
        }
        base.Update();
        stepWaiter -= UnityEngine.Time.unscaledDeltaTime;
        // With the default 0.2 second step, the text shifts one character five times a second.
        if ( stepWaiter < 0 && scroll)
        {
            stepWaiter = stepTime;
            currentTextOffset++;
            if (currentTextOffset >= text.Length)
                currentTextOffset = 0;
        }
    }

    public override void Redraw(int offx, int offy)
    {
        if (hidden)
            return;
        char pix;
        for(int i = 0; i < maxChars; i++)
        {
            int Offset = i + currentTextOffset;
            // Subtracting the length repeatedly lets a window wider than the text repeat the text.
            // This needs non-empty text.
            while (Offset >= text.Length)
                Offset -= text.Length;
            pix = text[Offset];
            // Each character is rolled per frame, so at fade 0.5 about half of them appear.
            if (UnityEngine.Random.value < fade)
                SHGUI.current.SetPixelFront(pix, x + offx + i, y + offy, color);
        }
        base.Redraw(offx, offy);
    }

}
