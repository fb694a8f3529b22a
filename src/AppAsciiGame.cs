/*
 * Redraws the screen each frame as an 80 by 24 grid of block characters sampled from the global
 * monitor texture. Redraw copies that texture into a render texture, reads it into a 160 by 48
 * texture, and for each cell averages the contrast-adjusted brightness of four samples to pick a
 * character and colour code, marks strongly red cells 'r', and writes the character and sampled
 * colour to the front buffer. Overlays are subviews (a boxed message, a popup or a figlet banner),
 * and CleanupTexts kills the previous one before each new one.
 */
using System;
using Assets.Scripts.Utilities;
using UnityEngine;

public class AppAsciiGame : SHGUIview {
	#region Overrides

	/// <summary>
	/// When true the override text fades in, otherwise out, at 4 per second; Redraw clamps the fade
	/// to 0..1, so a full change takes a quarter second.
	/// </summary>
	public bool overrrideTextFadingIn = false;
	public string overrideText = "";
	private float overrideTextOffset;
	private float overrideTextFade;

	private SHGUItext text;
	private RenderTexture asciiGameRT;


	private int width = 80;
	private int height = 24;

	private float progressBarFade = 1;

	public float darknessFade = 1;
	private float currentDarknessFade = 1;

	public float Contrast = 0;

	private string asciiChars = "▓▓▓▓▓▓▓▓▓▓▓▓▓▓▓▓";

	private string asciiColors = "FEDCBA9876543210";

	private int AA = 2;

	AudioSource audio = new AudioSource();

	GameObject audioGameObject;

	public static AppAsciiGame Instance;

	public AppAsciiGame() {
		Instance = this;

		tex = new Texture2D (width * AA, height * AA);
		text = AddSubView (new SHGUItext ("", 1, 1, 'w')) as SHGUItext;

		asciiGameRT = (RenderTexture)Resources.Load ("AsciiGameRT", typeof(RenderTexture));

		allowCursorDraw = false;

		Init ();
	}

	public override void OnEnter() {

	}

	public override void Kill() {
		if(fadingOut)
			return;

		base.Kill ();
	}

	private Texture2D tex;
	private int lastCursorX = 0;
	private int lastCursorY = 0;

	private SHGUIview tutorialText;
	private SHGUIview overlayText;

	public override void ReactToInputKeyboard(SHGUIinput key)
	{
		if(fadingOut)
			return;
	}

	private void ShowProgressBar() {
		progressBarFade = 6;
	}

	public override void ReactToInputMouse(int x, int y, bool clicked, SHGUIinput scroll)
	{
		if(fadingOut)
			return;
	}

	public override void Redraw (int offx, int offy)
	{
		// Eases toward darknessFade by 4*dt of the remaining gap per frame: at 60 fps, going from
		// 1 to 6 moves about 0.33 on the first frame.
		currentDarknessFade = currentDarknessFade + (darknessFade - currentDarknessFade) * Time.unscaledDeltaTime * 4f;

		overrideTextOffset += Time.unscaledDeltaTime * 15;

		overrideTextFade += Time.unscaledDeltaTime * 4f * (overrrideTextFadingIn ? 1f : -1f);
		overrideTextFade = Mathf.Clamp01(overrideTextFade);
		


		Graphics.Blit (GlobalShaderValueControl.Instance.GlobalMonitorTexture, asciiGameRT);

		RenderTexture.active = asciiGameRT;
		tex.ReadPixels (new Rect (0, 0, width * AA, height * AA), 0, 0);
		tex.Apply();

		int iii = 0;

		// Texture rows count upward and screen rows downward, so (2*height - y - 1) % height flips
		// them: y = 23 goes to row 0 and y = 1 to row 22; columns are shifted seven cells left.
		for (int y = height; y > 0; y--) {
			iii = y;
			for (int x = 0; x < width; x++) {
				Color c = tex.GetPixel (x * AA, y * AA);
				Color c2 = tex.GetPixel (x * AA + 1, y * AA);
				Color c3 = tex.GetPixel (x * AA, y * AA + 1);
				Color c4 = tex.GetPixel (x * AA + 1 , y * AA + 1);

				c = AverageAndContrast (c);
				c2 = AverageAndContrast (c2);
				c3 = AverageAndContrast (c3);
				c4 = AverageAndContrast (c4);

				bool isRedVisible = c.r > c.g * 2.5f && c.r > c.b * 2.5f && c.r > 0.1f;

				float brightness = (c.a + c2.a + c3.a + c4.a) / 4f;
				// Brighter cells pick lower indices: with 16 entries, brightness 1 gives 0, 0.5
				// gives 8, and 0 gives 16, clamped to 15; the same index then picks the colour
				// code.
				int bbb = (int)(asciiChars.Length - brightness * asciiChars.Length);
				bbb = Mathf.Clamp (bbb, 0, asciiChars.Length - 1);

				char chara;
				chara = asciiChars [bbb];

				bbb = Mathf.Clamp (bbb, 0, asciiColors.Length - 1);

				char colorChara;
				colorChara = asciiColors [bbb];

				colorChara = isRedVisible ? 'r' : colorChara;

				// iii starts at the row number and advances once per cell, so each row reads the
				// text from a different offset; a non-space character replaces the cell with
				// probability overrideTextFade.
				if (overrideText != "") {
					iii++;
					iii = SHGUI.ProperMod(iii, overrideText.Length);

					if (UnityEngine.Random.value < overrideTextFade && overrideText [iii] != ' ') {
						chara = overrideText [iii];
						c.a *= 2.5f;
					}
				}

				c.a = c.a / currentDarknessFade;
				c.a = Mathf.Clamp01 (c.a);
				
				SHGUI.current.SetPixelFront(chara, x + 1 - 8, (height - y + height - 1) % height, colorChara);
				SHGUI.current.SetHiFiColorFront(new Color(c.r, c.g, c.b, 1), x + 1 - 8, (height - y + height - 1) % height);
			}
		}

		RenderTexture.active = null;

		base.Redraw (offx, offy);
	}

	/// <summary>
	/// Spawns 200 temporary views living 1 to 2 s, each showing one random '|'-separated entry at a
	/// random row and at a column that keeps the text on screen.
	/// </summary>
	public void SpamWithText(string textPool) {
		var texts = textPool.Split(new char[] { '|' });
		for (int i = 0; i < 200; i++)
		{
			SHGUIview tv = new SHGUItempview(UnityEngine.Random.Range(1f, 2f));
			
			tv.overrideFadeInSpeed = UnityEngine.Random.value * 5;

			AddSubView(tv);
			
			string chosenText = texts[UnityEngine.Random.Range(0, texts.Length)];

			SHGUItext s = new SHGUItext(chosenText, UnityEngine.Random.Range(0, SHGUI.current.resolutionX - chosenText.Length), UnityEngine.Random.Range(0, SHGUI.current.resolutionY), 'w');
			tv.AddSubView(s);
		}
	}

	public SHGUIview DisplayText(string text) {
		CleanupTexts();

		overrideFadeInSpeed = 1;

		SHGUIview textView = new SHGUItempview(3);

		textView.overrideFadeInSpeed = 0.5f;
		textView.overrideFadeOutSpeed = 0.5f;

		AddSubView (textView);

		// Centres the box: resolutionX 80 and a 10-character message give x = 40 - 5 + 1 = 36.
		textView.x = SHGUI.current.resolutionX / 2 - text.Length / 2 + 1;
		textView.y = 11;

		textView.AddSubView (new SHGUIrect (0, 0, text.Length, 2, '0', ' ', 2));
		textView.AddSubView (new SHGUIframe (-1, 0, text.Length, 2, 'w'));
		textView.AddSubView (new SHGUItext(text, 0, 1, 'w'));

		overlayText = textView;

		return textView;
	}



	public APPingamepopup DisplayPrompter(string text)
	{
		CleanupTexts();

		var prompter = new APPingamepopup(text, SHAlign.Center, false);
		prompter.SetShowInstructions(false);
		prompter.x += 1;
		AddSubView(prompter);


		overlayText = prompter;

		return prompter;
	}

	public void DisplyFiglet(string text, float delay) {
		CleanupTexts();

		overrideFadeInSpeed = 1;
		SHGUIview textView = new SHGUItempview(delay);

		textView.overrideFadeInSpeed = 0.5f;
		textView.overrideFadeOutSpeed = 0.5f;

		AddSubView(textView);

		// Assumes about five columns per character: with resolutionX 80 and 4 characters, x = 40 -
		// 10 - 1 = 29.
		textView.x = SHGUI.current.resolutionX / 2 - (int)(text.Length * 2.5f) - 1;
		textView.y = 8;
		var nearProcessedText = SHGUI.current.GetASCIIartFromFont(text, FigletFontType.Banner3);

		var acsiitxt = new SHGUItext(nearProcessedText, 0, 1, 'w');
		textView.AddSubView(acsiitxt);

		darknessFade = 6;

		// Cancels a pending restore from an earlier banner so it cannot reset darknessFade to 1
		// before this banner's delay ends.
		if (restoreDarknessHandle != null) {
			DelayedInvokeMarshal.Instance.Cancel((Guid)restoreDarknessHandle);
		}

		restoreDarknessHandle = DelayedInvokeMarshal.Instance.Enqueue(() => {
			darknessFade = 1;
		}, delay); 

		overlayText = textView;
	}

	private Guid? restoreDarknessHandle;

	private void CleanupTexts ()
	{
		if (tutorialText != null) {
			tutorialText.overrideFadeOutSpeed = 2.0f;
			tutorialText.Kill ();
			tutorialText = null;
		}

		if (overlayText != null) {
			overlayText.overrideFadeOutSpeed = 2.0f;
			overlayText.Kill ();
			overlayText = null;
		}
	}

	/// <summary>
	/// Alpha becomes the mean of red, green and blue; then all four are stretched around 0.5 by
	/// Contrast + 1, unclamped: with Contrast 1, 0.75 becomes 1.0 and 0.25 becomes 0.
	/// </summary>
	private Color AverageAndContrast(Color c) {

		Color res = c;
		res.a = (c.r + c.g + c.b) / 3;
		res.r = c.r;
		res.g = c.g;
		res.b = c.b;
		res.r = (res.r - 0.5f) * (Contrast + 1) + 0.5f;
		res.g = (res.g - 0.5f) * (Contrast + 1) + 0.5f;
		res.b = (res.b - 0.5f) * (Contrast + 1) + 0.5f;
		res.a = (res.a - 0.5f) * (Contrast + 1) + 0.5f;

		return res;
	}

	#endregion
}
