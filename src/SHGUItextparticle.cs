/*
 * A timed text effect that, after an optional delay, draws copies of a string smeared above and
 * below its position, then kills itself. Update counts the delay down in unscaled time, then
 * advances the timer until it passes duration. For each character, Redraw stacks copies whose
 * reach shrinks as progress grows and whose alpha grows with distance and intensity. DrawText then
 * scrambles characters and drops them at random according to that alpha. The setters return the
 * instance for chaining.
 */
using System;
using System.Security.Cryptography;
using UnityEngine;

public class SHGUItextparticle : SHGUIview
{
    string baseString = "";
    float duration;
    float timer;
    float delay;
    public int effectSizeUp = 12;
    public int effectSizeDown = 12;
    public int effectStartUp = 1;
    public int effectStartDown = 1;
    bool drawOnlyOnBlack = false;
    public float intensity = 0.1f;
    public SHGUItextparticle(string baseString, int X, int Y, char Col, float duration, float delay)
    {
        Init();
        this.baseString = baseString;
        x = X;
        y = Y;
        SetColor(Col);
        this.duration = duration;
        this.delay = delay;
    }
    public override void Update()
    {
        if (delay > 0)
        {
            delay -= Time.unscaledDeltaTime;
        }
        else
        {
            timer += Time.unscaledDeltaTime;
            if (timer > duration)
            {
                Kill();
            }
        }
        base.Update();
    }
    public SHGUItextparticle SetEffectSizeUp(int size)
    {
        effectSizeUp = size;
        return this;
    }
    public SHGUItextparticle SetEffectSizeDown(int size)
    {
        effectSizeDown = size;
        return this;
    }
    public SHGUItextparticle SetEffectStartUp(int size)
    {
        effectStartUp = size;
        return this;
    }
    public SHGUItextparticle SetEffectStartDown(int size)
    {
        effectStartDown = size;
        return this;
    }
    public SHGUItextparticle SetDrawOnlyOnBlack(bool v)
    {
        drawOnlyOnBlack = v;
        return this;
    }
    public override void Redraw(int offx, int offy)
    {
        if (hidden)
        {
            return;
        }
        if (delay > 0)
        {
            return;
        }
        // The drawing color is set to 'z' on every redraw, so this color replaces the one passed
        // to the constructor.
        color = 'z';
        for (int i = 0; i < baseString.Length; i++)
        {
            // This adds a sine bump across the string, from 1.5 at the first character up to 3 in
            // the middle. In a 10-character string, i = 5 gives sin(pi/2) = 1, so (1 + 1) / 2 * 3
            // = 3.
            float sineSpread = (Mathf.Sin(0 + i * 3.141592f / (baseString.Length)) + 1) / 2f * 1f;
            sineSpread *= 3f;
            // The row count is scaled by the view's fade. With effectSizeUp 12 at progress 0, a
            // sineSpread of 1.5 and fade 1, the bound is (12 + 1.5 + 1) = 14.5, which truncates to
            // 14, so rows 1 to 14 are drawn above.
            for (int h = effectStartUp; h <= (int)((effectSizeUp * GetInvProgress() + sineSpread + 1) * fade); h+=1)
            {
                // Rows farther out are more opaque. With intensity 0.1 at progress 0, h = 1 gives
                // 0.1, and h = 8 reaches the 0.8 cap.
                float alpha = Mathf.Clamp(((1f-GetProgress()) * h) * intensity, 0, 0.8f) * fade ;
                DrawText(baseString[i].ToString(), x + offx + i, y + offy - h, color, alpha);
            }
            for (int h = effectStartDown; h <= (int)((effectSizeDown * GetInvProgress()+ sineSpread + 1f) * fade); h+=1)
            {
                float alpha = Mathf.Clamp(((1f-GetProgress()) * h) * intensity, 0, 0.8f) * fade;
                DrawText(baseString[i].ToString(), x + offx + i, y + offy + h, color, alpha);
            }
        }
        base.Redraw(offx, offy);
    }
    public SHGUItextparticle SetIntensity(float i)
    {
        intensity = i;
        return this;
    }
    public void DrawText(string text, int x, int y, char col, float fade = 1, char backColor = ' ')
    {
        int X = x;
        int Y = 0;
        // Passes 1 - fade to the scrambler along with a set of block glyphs, so a lower alpha
        // passes a larger value.
        text = StringScrambler.GetScrambledString(text, 1 - fade, "▀ ▄ █ ▌ ▐░ ▒ ▓ ■▪");
        for (int i = 0; i < text.Length; i++)
        {
            if (text[i] == '\n' || text[i] == '\n')
            {
                X = x;
                Y++;
            }
            else
            {
                // Each character is drawn only with probability fade, which makes faint rows
                // sparse.
                if (UnityEngine.Random.value < fade)
                {
                    char co = SHGUI.current.GetColorFront(X, y + Y);
                    // With drawOnlyOnBlack set, a cell is drawn on only if its front color is '0',
                    // 'x' or '1'.
                    if (!drawOnlyOnBlack || (drawOnlyOnBlack && (co == '0' || (co == 'x' || co == '1'))))
                    {
                        // Spaces and carriage returns are skipped, but X still advances past them.
                        if (text[i] != ' ' && text[i] != '\r')
                        {
                            SHGUI.current.SetPixelFront(text[i], X, y + Y, col);
                            if (backColor != ' ')
                            {
                                SHGUI.current.SetPixelBack('█', X, y + Y, backColor);
                            }
                        }
                    }
                }
                X++;
            }
        }
    }
    /// <summary>
    /// Runs from 0 at the end of the delay to just over 1 on the frame the particle kills itself.
    /// </summary>
    float GetProgress()
    {
        return timer / duration;
    }
    float GetInvProgress()
    {
        return 1f - GetProgress();
    }
    private float GetSinProgress()
    {
        return Mathf.Sin(GetProgress() * Mathf.PI);
    }
}
