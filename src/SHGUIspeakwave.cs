/*
 * Shows an audio level display on the text-mode screen. Update waits until the view's fade-in is
 * nearly done, starts the clip once, then appends the RMS of the audio listener output to a
 * history list each update. Redraw turns recent history entries into mirrored horizontal rows
 * around column 32. A scramble string, rotated by one character every moveDelaySpeed seconds of
 * unscaled time, supplies the glyphs that fill each row past its block length. The AudioSource
 * this view adds to the SHGUI game object is destroyed in OnExit.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections.Generic;

public class SHGUIspeakwave : SHGUItempview {
    AudioSource sound;
    public bool horizontal = true;
    string currentScramble = "▀▄█";
    string scrabmleSource = "▀▄█▌░▒▓■▪";
    string text;
    SHGUIview textView;
    string display = "";
    string color = "";
    float destroyTextAfter;
	/// <summary>
	/// qSamples sets both the length of samples and the count GetRMS averages over, so the two must
	/// stay equal.
	/// </summary>
	int qSamples = 4096; // array size
	float[] samples; // audio samples
	/// <summary>
	/// Gets one RMS value per Update once playback has started; GetHistoryVolume reads backwards
	/// from its end.
	/// </summary>
	List<float> history;
    public float moveDelaySpeed = 0.016f;
    bool started;
    public bool drawGlitch;

    public float moveDelay;

	public SHGUIspeakwave(string soundName, float destroyAfter) : base(destroyAfter)
    {

		Init();
        // The AudioSource is attached to the shared SHGUI game object rather than to this view,
        // which is why OnExit removes it explicitly.
        sound = SHGUI.current.gameObject.AddComponent<AudioSource>() as AudioSource;
        // With a null or empty name the source is left without a clip.
        if (!string.IsNullOrEmpty(soundName))
        {
            sound.clip = AudioManager.AudioClips[soundName] as AudioClip;
        }
        this.text = text;
        this.horizontal = horizontal;
        this.destroyTextAfter = destroyTextAfter;
		samples = new float[qSamples];
		history = new List<float>();
        StringBuilder s = new StringBuilder();
        // Builds a 26-character starting scramble of random block glyphs; DrawRow picks one
        // character per row by y modulo its length.
        for(int i = 0, c = 26; i < c; i++)
        {
            s.Append(scrabmleSource[UnityEngine.Random.Range(0, scrabmleSource.Length - 1)]);
        }

        // Lets views beneath this one keep drawing under the wave.
        this.dontDrawViewsBelow = false;

        this.currentScramble = s.ToString();
        this.allowCursorDraw = false;
    }

    SHGUIview fillScreenText;
    SHGUItext fillscreenTextView;

    /// <summary>
    /// Snapshots the current display and color buffers as strings.
    /// </summary>
    public void CaptureScreen()
    {
        display = new string(SHGUI.current.display);
        color = new string(SHGUI.current.color);
    }

    /// <summary>
    /// Replaces any earlier text view. The text is added five times: four copies in color '0'
    /// shifted one cell left, right, down and up, and a 'w' copy at the base position added last,
    /// giving an outlined title.
    /// </summary>
    void AddTextView(float destroyTextAfter)
    {
        SHGUItempview t = new SHGUItempview(destroyTextAfter);
        if(textView != null)
            textView.Kill();
        this.textView = t;
        t.overrideFadeInSpeed = 2;
        AddSubView(t);
        t.AddSubView(GetFigletTextView(text, 1, 0, '0'));
        t.AddSubView(GetFigletTextView(text, -1, 0, '0'));
        t.AddSubView(GetFigletTextView(text, 0, 1, '0'));
        t.AddSubView(GetFigletTextView(text, 0, -1, '0'));
        t.AddSubView(GetFigletTextView(text, 0, 0, 'w'));
    }

    /// <summary>
    /// Centers around column 32 using text.Length * 6 / 2 in integer math. Example: a 4-character
    /// text gives x = 32 - 12 = 20 before the offset.
    /// </summary>
    SHGUIview GetFigletTextView(string text, int offx, int offy, char color)
    {
        return new SHGUItext(SHGUI.current.GetASCIIartFromFont(text, FigletFontType.Banner3).Replace('█', '█'), 0, 0, color, false)
        {
            x = 32 - text.Length * 6 / 2 + offx,
            y = 9 + offy
        };
    }

    public override void Update()
    {
        base.Update();
        if (fade < 0.99f) { // dont start sound until animation began
            return;
        }
		// The started flag makes Play run once, on the first update after the fade threshold.
		if(!started)
        {
            started = true;
            sound.Play();
        }
		history.Add(GetRMS (0));

        FixedUpdater(0.03f);
    }

    public override void Redraw(int offx, int offy)
    {
        base.Redraw(offx, offy);
        // Counts down in unscaled time; each expiry moves the first scramble character to the end,
        // so the per-row fill glyphs shift by one row.
        moveDelay -= Time.unscaledDeltaTime;
        if(moveDelay < 0)
        {
            char c = this.currentScramble[0];
            this.currentScramble = this.currentScramble.Remove(0, 1);
            this.currentScramble += c;
            moveDelay = moveDelaySpeed;
        }

		// For each i, draws one row at 10 + i and one at 12 - i, both from history entry Count -
		// i, so the newest samples sit near the middle. Divider grows with i (floored at 0.5),
		// shrinking older entries; height = (volume / divider + 16) * fade². Example: i = 1, RMS
		// 0.1 gives volume 5, divider 0.5, height 26 at full fade; i = 0 reads index Count, which
		// yields 0, so height 16.
		for(int i = 0; i < SHGUI.current.resolutionY; i++)
        {
            float divider = 0;
            divider = (float)i * 0.15050001f;
            if (divider < 0.5f)
                divider = 0.5f;
			DrawRow(32, 10 + i, (int) ((0f + GetHistoryVolume(history.Count - i) / divider + 16f) * fade * fade ));
		
				DrawRow(32, 12 - i, (int) ((0f + GetHistoryVolume(history.Count - i) / divider + 16f) * fade * fade));
			
        }

		base.Redraw(offx, offy);
	}

    /// <summary>
    /// Only indexes 1 to Count - 1 return a value, the stored RMS times 50; anything else,
    /// including an empty history, returns 0.
    /// </summary>
    float GetHistoryVolume(int index)
    {
        if (history.Count == 0)
            return 0;
        if (index < history.Count && index > 0)
        {
            return history[index] * 50;
        }
        return 0;

    }

    /// <summary>
    /// Draws height cells up and down from y in color 'w', so the column spans 2 * height - 1
    /// cells.
    /// </summary>
    void DrawColumn(int x, int y, int height)
    {
        char c = 'w';

        if (textView == null)
            c = 'w';
        else
        {
            if (textView.fadingOut)
                c = 'w';
        }

        for(int i = 0; i < height; i++)
        {
            SHGUI.current.SetPixelFront('█', x, y + i, c);
            SHGUI.current.SetPixelFront('█', x, y - i, c);
        }
    }

    /// <summary>
    /// Seven doublings repeat the text 128 times; it is wrapped to the screen width and placed in a
    /// hidden temp view with lifetime 10000, replacing any previous one.
    /// </summary>
    void AddFillScreenText(string text)
    {
        for(int i = 0; i < 7; i++)
        {
            text += text;
        }
        ClearFillScreenText();
        SHGUItempview t = new SHGUItempview(10000);

        fillscreenTextView = new SHGUItext(text, 0, 0, 'z', false).BreakTextForLineLength(SHGUI.current.resolutionX);
        t.AddSubView(fillscreenTextView);
        t.hidden = true;
        AddSubView(t);
        fillScreenText = t;

    }

    void ClearFillScreenText()
    {
        if(fillScreenText != null)
        {
            fillScreenText.Kill();
            fillScreenText = null;
        }
    }

	/// <summary>
	/// The first loop paints white blocks only for i above height - 4, i.e. the last three cells on
	/// each side; e.g. height 16 paints offsets 13 to 15. The second loop fills from offset height
	/// out to resolutionX with the row's scramble glyph; cells below height - 3 are left as they
	/// were.
	/// </summary>
	void DrawRow(int x, int y, int height)
	{
        char innerColor = currentScramble[SHGUI.ProperMod(y, currentScramble.Length)];
        for(int i = 0; i < height; i++)
        {
            if (i > height - 4)
            {
                SHGUI.current.SetPixelFront('█', x + i, y, 'w');
                SHGUI.current.SetPixelFront('█', x - i, y, 'w');
            }
        }

        for (int i = height; i < SHGUI.current.resolutionX; i++)
        {
            SHGUI.current.SetPixelFront(innerColor, x + i, y, 'w');
            SHGUI.current.SetPixelFront(innerColor, x - i, y, 'w');
        }

    }

	/// <summary>
	/// Reads the latest qSamples samples of the listener output on the channel and returns the root
	/// of their mean square. Example: every sample 0.5 gives sqrt(0.25) = 0.5.
	/// </summary>
	float GetRMS(int channel)
	{
		AudioListener.GetOutputData(samples, channel); // fill array with samples

		float currentSum = 0;
		for (int i = 0; i < qSamples; i++)
		{
			currentSum += samples[i] * samples[i]; // sum squared samples
		}
		return Mathf.Sqrt(currentSum / (float)qSamples); // rms = square root of average
	}

    public override void OnExit()
    {
        if (sound != null)
            UnityEngine.Object.Destroy(sound);
    }
}
