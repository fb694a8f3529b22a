/*
 * Shows a full-screen promotional view. Redraw paints it every frame through drawMoreScreen, whose
 * animated text helpers write cells straight into SHGUI.current. Update does nothing until the
 * view has fully faded in. It then counts _timer down in unscaled time, builds a centered loading
 * window once when the timer passes 1.5, and below zero pops and kills the view and opens the
 * hard-coded URL. Esc or any click closes the view early and stops the looped music. The music
 * flags, timer and clip are static, so the static Redraw and OnDehighlight entry points share them
 * with any instance.
 */
using UnityEngine;

public class APPmore : SHGUIview
{
	/// <summary>
	/// Created lazily by Instance and used only by the static Redraw; constructing it sets
	/// loadingMore to true.
	/// </summary>
	private static APPmore instance;

	public static APPmore Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new APPmore();
			}
			return instance;
		}
	}

	/// <summary>
	/// Seconds left, counted only after fade-in: the window appears 0.7 s in (below 1.5) and the
	/// view leaves 1.5 s after that (below 0).
	/// </summary>
	private float _timer = 2.2f;

	private const int TextOffset = 2;

	private string[] wordArt = new string[3] { "╦ ╦╔═╗╔═╗╔╦╗  ╔╦╗╔═╗╦═╗╔═╗ ═╗", "║║║╠═╣║ ║ ║   ║║║║ ║╠╦╝╠═  ╔╝", "╚╩╝╩ ╩╩ ╩ ╩   ╩ ╩╚═╝╩╚═╚═╝ ≡" };

	private int appWidth = 30;

	private int appHeight = 22;

	private int appOffsetX = 1;

	private int appOffsetY = 1;

	private SHGUIview _container;

	private const string mcdURL = "https://game-studio.example/mind-control-delete/";

	private const string mcdSteamURL = "https://store.steampowered.com/app/690040/GALLARIX_MIND_CONTROL_DELETE/";

	private static bool playingMusic;

	public static bool loadingMore;

	private bool showingWindow;

	private static float highlightTimer;

	private static AudioClip clip;

	public APPmore()
	{
		dontDrawViewsBelow = false;
		loadingMore = true;
	}

	public override void Update()
	{
		base.Update();
		// Set again every frame while this view updates, so it stays true even after the static
		// Redraw cleared it; drawMoreButton reads it to pick its colours.
		loadingMore = true;
		if (fade < 0.99f)
		{
			return;
		}
		_timer -= Time.unscaledDeltaTime;
		// showingWindow makes this branch run once, so the window's subviews are built a single
		// time.
		if (_timer < 1.5f && !showingWindow)
		{
			showingWindow = true;
			string text = "APPmore.ACCESSING_MORE_GALLARIX".T();
			// The window width leaves room for the text at column 3 plus the loading indicator.
			// For example, 20-character text gives n = 27, with the indicator at column 24.
			int n = text.Length + 3 + 4;
			_container = AddSubView(new SHGUIview());
			_container.x = SHGUI.current.resolutionX / 2 - n / 2;
			_container.y = SHGUI.current.resolutionY / 2 - 4;
			_container.AddSubView(new SHGUIrect(0, 0, n, 4, '0', ' ', 2));
			_container.AddSubView(new SHGUIframe(0, 0, n, 4, 'r'));
			_container.AddSubView(new SHGUItext(text, 3, 2, 'r', false));
			_container.AddSubView(new SHGUILoadingIndicator(text.Length + 2 + 2, 2, 0.05f, 'r'));
			_container.AddSubView(new SHGUItext(LocalizationManager.Instance.GetLocalized("CANCEL_INPUT"), n - 3, 4, 'r', false).GoFromRight());
		}
		// The fadingOut check keeps the pop, kill and URL open from repeating while the view fades
		// out.
		if (_timer < 0f && !fadingOut)
		{
			loadingMore = false;
			SHGUI.current.PopView();
			Kill();
			Application.OpenURL("https://store.steampowered.com/app/690040/GALLARIX_MIND_CONTROL_DELETE/");
			loadingMore = false;
		}
		else if (fadingOut)
		{
			loadingMore = false;
		}
	}

	public override void ReactToInputKeyboard(SHGUIinput key)
	{
		// Ignored once fading out, so a second close cannot pop another view.
		if (!fadingOut && key == SHGUIinput.esc)
		{
			StopMusic();
			loadingMore = false;
			SHGUI.current.PopView();
			Kill();
		}
	}

	public override void ReactToInputMouse(int x, int y, bool clicked, SHGUIinput scroll)
	{
		// Any click closes the view; the cursor position is not checked.
		if (!fadingOut && clicked)
		{
			StopMusic();
			loadingMore = false;
			SHGUI.current.PopView();
			Kill();
		}
	}

	/// <summary>
	/// Draws the label centered on x over a three-row block band that extends one cell past each
	/// end. While loadingMore is set and the window is not yet shown, the band and text take the
	/// alternate colours.
	/// </summary>
	private void drawMoreButton(string label, int x, int y)
	{
		char[] chars = label.ToCharArray();
		int labelLength = chars.Length;
		int startX = x - labelLength / 2;
		bool loadingBeforeWindow = loadingMore && !showingWindow;
		for (int i = -1; i < labelLength + 1; i++)
		{
			if (i >= 0 && i < labelLength)
			{
				SHGUI.current.SetPixelFront(chars[i], startX + i, y, loadingBeforeWindow ? 'b' : 'w');
			}
			char c = (loadingBeforeWindow ? 'w' : 'r');
			SHGUI.current.SetPixelBack('▄', startX + i, y - 1, c);
			SHGUI.current.SetPixelBack('█', startX + i, y, c);
			SHGUI.current.SetPixelBack('▀', startX + i, y + 1, c);
		}
	}

	private void printLineAlignedToLeft(string s, int x, int y, char color = 'w')
	{
		char[] chars = s.ToCharArray();
		for (int i = 0; i < chars.Length; i++)
		{
			// Spaces are skipped, so whatever is already in those cells stays visible.
			if (chars[i] != ' ')
			{
				SHGUI.current.SetPixelFront(chars[i], x + i, y, color);
			}
		}
	}

	private void printLine(string s, int x, int y, char color = 'w')
	{
		char[] chars = s.ToCharArray();
		// Centers on x. For example, a 9-character string at x = 43 starts at column 39.
		x -= chars.Length / 2;
		for (int i = 0; i < chars.Length; i++)
		{
			if (chars[i] != ' ')
			{
				SHGUI.current.SetPixelFront(chars[i], x + i, y, color);
			}
		}
	}

	private void printBlinkingLine(string s, int x, int y, char color = 'w')
	{
		char[] chars = s.ToCharArray();
		x -= chars.Length / 2;
		for (int i = 0; i < chars.Length; i++)
		{
			// In each 2-second cycle the text shows inverted (a block behind a '0' foreground) for
			// the first second and plainly for the second.
			if (Mathf.Repeat(Time.unscaledTime, 2f) > 1f)
			{
				SHGUI.current.SetPixelFront(chars[i], x + i, y, color);
				continue;
			}
			SHGUI.current.SetPixelFront(chars[i], x + i, y, '0');
			SHGUI.current.SetPixelBack('█', x + i, y, color);
		}
	}

	private void printShimmeringLine(string s, int x, int y, char color = 'w')
	{
		char[] chars = s.ToCharArray();
		x -= chars.Length / 2;
		char[] shimmerColors = new char[17]
		{
			'5', '6', '7', '9', 'w', '9', '7', '6', '6', '6',
			'6', '6', '6', '6', '6', '6', '6'
		};
		// The pattern moves 16 steps per second through the 17 colours. For example, with an
		// offset of 3.5, the character at i = 1 gets index (int)4.5 = 4, which is 'w'.
		float shimmerOffset = Mathf.Repeat(Time.unscaledTime * 16f, shimmerColors.Length);
		for (int i = 0; i < chars.Length; i++)
		{
			if (chars[i] != ' ')
			{
				int colorIndex = (int)((float)i + shimmerOffset) % shimmerColors.Length;
				SHGUI.current.SetPixelFront(chars[i], x + i, y, shimmerColors[colorIndex]);
			}
		}
	}

	private void drawStaticSineWord(string label, int x, int y, char color = '6')
	{
		char[] chars = label.ToCharArray();
		int labelLength = chars.Length;
		int startX = x - labelLength / 2;
		int yOffset = 0;
		for (int charIndex = labelLength - 1; charIndex >= 0; charIndex--)
		{
			// cos gives -1..1, so after the shift, clamp, +0.5 and ×4 the wave lies in 2..10. The
			// clamp never changes it. Each character therefore sits 2 to 10 rows below y, on the
			// back layer.
			float wave = Mathf.Cos(-1f * Time.unscaledTime * 3f + (float)charIndex * 0.1f);
			wave = Mathf.Clamp(1f + wave, 0f, 2f) + 0.5f;
			wave *= 4f;
			yOffset = (int)wave;
			SHGUI.current.SetPixelBack(chars[charIndex], startX + charIndex, y + yOffset, color);
		}
	}

	private void drawStaticVerticalSineWord(string label, int x, int y, char color = 'w')
	{
		char[] chars = label.ToCharArray();
		int labelLength = chars.Length;
		int xOffset = 0;
		for (int row = labelLength - 1; row >= 0; row--)
		{
			float wave = Mathf.Cos(-1f * Time.unscaledTime * 3f + (float)row * 0.51f);
			wave = Mathf.Clamp(1f + wave, 0f, 2f) + 0.5f;
			wave *= 4f;
			xOffset = (int)wave;
			// Same wave as drawStaticSineWord, shifted to 0..8 columns. The character shown on
			// each row also cycles three steps per second.
			xOffset -= 2;
			int charIndex = (row + (int)(Time.unscaledTime * 3f)) % labelLength;
			SHGUI.current.SetPixelFront(chars[charIndex], x + xOffset, y + row, color);
		}
	}

	private void drawWarezDecoration(string label, int x, int y, int offset, char color = 'w')
	{
		char[] chars = label.ToCharArray();
		int labelLength = chars.Length;
		for (int i = 0; i < labelLength; i++)
		{
			// Mirrors the label outward on both sides of x, leaving a gap of offset cells.
			SHGUI.current.SetPixelFront(chars[i], x - offset - i, y, color);
			SHGUI.current.SetPixelFront(chars[i], x + offset + i, y, color);
		}
	}

	private void drawMarquee(string label, int xstart, int xend, int y, char color = 'w')
	{
		char[] chars = label.ToCharArray();
		int labelLength = chars.Length;
		// The starting character advances 7 per second and wraps modulo the label length, so the
		// text scrolls left across xstart..xend.
		int charIndex = (int)(Time.unscaledTime * 7f);
		for (int i = xstart; i <= xend; i++)
		{
			charIndex %= labelLength;
			SHGUI.current.SetPixelFront(chars[charIndex++], i, y, color);
		}
	}

	private void drawMoreScreen()
	{
		// Music starts only after 0.4 s of accumulated drawing; StopMusic zeroes the timer so the
		// delay repeats.
		if (!playingMusic)
		{
			highlightTimer += Time.unscaledDeltaTime;
			if (highlightTimer > 0.4f)
			{
				StartMusic();
			}
		}
		int leftX = 28;
		int topY = 1;
		// Rows are laid out from topY + 1 downward by incrementing i, so adding a line shifts
		// everything below it.
		int i = topY + 1;
		// With appWidth 30 this is column 43.
		int centerX = leftX + appWidth / 2;
		drawStaticSineWord(" ", 27, 1);
		drawStaticSineWord("GALLARIXMINDCONTROLDELETE", centerX, 5, '1');
		drawWarezDecoration("≡≡==----", centerX, 9, 3, '9');
		drawWarezDecoration("   :::--", centerX, 10, 5, '9');
		if (wordArt != null)
		{
			for (int j = 0; j < wordArt.Length; j++)
			{
				printLineAlignedToLeft(wordArt[j], leftX, i++);
			}
		}
		printLine(" ", leftX, i++);
		printShimmeringLine("Upsell.TeamGALLARIX".T(), centerX, i++, '9');
		printLine("Upsell.ProudlyPresents".T(), centerX, i++, '9');
		printLine(" ", leftX, i++);
		printBlinkingLine("GALLARIX:", centerX, i++);
		printBlinkingLine("MIND CONTROL DELETE", centerX, i++);
		for (int k = 1; k <= 5; k++)
		{
			printLineAlignedToLeft(("Upsell.More0" + k).T(), leftX, i++);
		}
		drawMoreButton("Upsell.More".T(), centerX, topY + 17);
		// The marquees run along the top row (1) and the bottom row topY + appHeight - 1 (22).
		drawMarquee("Upsell.More".T() + " ", leftX - 1, leftX + appWidth, topY);
		drawMarquee("Upsell.More".T() + " ▲ ", leftX, leftX + appWidth - 1, topY + appHeight - 1);
	}

	public override void Redraw(int offx, int offy)
	{
		// Drawn before base.Redraw so the loading window's subviews land on top.
		drawMoreScreen();
		base.Redraw(offx, offy);
	}

	public override void Kill()
	{
		base.Kill();
	}

	public static void Redraw()
	{
		// Cleared before drawing so the button uses its normal colours when drawn through the
		// singleton.
		loadingMore = false;
		Instance.Redraw(0, 0);
	}

	public static void OnDehighlight()
	{
		StopMusic();
	}

	private static void StartMusic()
	{
		// The guard keeps a second looped copy from starting.
		if (!playingMusic)
		{
			playingMusic = true;
			clip = AudioManager.AudioClips["Sounds/SH_KeyGen"];
			AudioManager.Instance.PlayLoopedTerminalClip(clip, 0.45f, AudioManager.Instance.mixerInterfaceSFX);
		}
	}

	private static void StopMusic()
	{
		// Always zeroes the delay timer and clears the flag, even when the music never started.
		highlightTimer = 0f;
		AudioManager.Instance.StopLoopedClip(clip);
		playingMusic = false;
	}
}
