using UnityEngine;

public class APPmore : SHGUIview
{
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
		loadingMore = true;
		if (fade < 0.99f)
		{
			return;
		}
		_timer -= Time.unscaledDeltaTime;
		if (_timer < 1.5f && !showingWindow)
		{
			showingWindow = true;
			string text = "APPmore.ACCESSING_MORE_GALLARIX".T();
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
		if (!fadingOut && clicked)
		{
			StopMusic();
			loadingMore = false;
			SHGUI.current.PopView();
			Kill();
		}
	}

	private void drawMoreButton(string label, int x, int y)
	{
		char[] array = label.ToCharArray();
		int num = array.Length;
		int num2 = x - num / 2;
		bool num3 = loadingMore && !showingWindow;
		for (int i = -1; i < num + 1; i++)
		{
			if (i >= 0 && i < num)
			{
				SHGUI.current.SetPixelFront(array[i], num2 + i, y, num3 ? 'b' : 'w');
			}
			char c = (num3 ? 'w' : 'r');
			SHGUI.current.SetPixelBack('▄', num2 + i, y - 1, c);
			SHGUI.current.SetPixelBack('█', num2 + i, y, c);
			SHGUI.current.SetPixelBack('▀', num2 + i, y + 1, c);
		}
	}

	private void printLineAlignedToLeft(string s, int x, int y, char color = 'w')
	{
		char[] array = s.ToCharArray();
		for (int i = 0; i < array.Length; i++)
		{
			if (array[i] != ' ')
			{
				SHGUI.current.SetPixelFront(array[i], x + i, y, color);
			}
		}
	}

	private void printLine(string s, int x, int y, char color = 'w')
	{
		char[] array = s.ToCharArray();
		x -= array.Length / 2;
		for (int i = 0; i < array.Length; i++)
		{
			if (array[i] != ' ')
			{
				SHGUI.current.SetPixelFront(array[i], x + i, y, color);
			}
		}
	}

	private void printBlinkingLine(string s, int x, int y, char color = 'w')
	{
		char[] array = s.ToCharArray();
		x -= array.Length / 2;
		for (int i = 0; i < array.Length; i++)
		{
			if (Mathf.Repeat(Time.unscaledTime, 2f) > 1f)
			{
				SHGUI.current.SetPixelFront(array[i], x + i, y, color);
				continue;
			}
			SHGUI.current.SetPixelFront(array[i], x + i, y, '0');
			SHGUI.current.SetPixelBack('█', x + i, y, color);
		}
	}

	private void printShimmeringLine(string s, int x, int y, char color = 'w')
	{
		char[] array = s.ToCharArray();
		x -= array.Length / 2;
		char[] array2 = new char[17]
		{
			'5', '6', '7', '9', 'w', '9', '7', '6', '6', '6',
			'6', '6', '6', '6', '6', '6', '6'
		};
		float num = Mathf.Repeat(Time.unscaledTime * 16f, array2.Length);
		for (int i = 0; i < array.Length; i++)
		{
			if (array[i] != ' ')
			{
				int num2 = (int)((float)i + num) % array2.Length;
				SHGUI.current.SetPixelFront(array[i], x + i, y, array2[num2]);
			}
		}
	}

	private void drawStaticSineWord(string label, int x, int y, char color = '6')
	{
		char[] array = label.ToCharArray();
		int num = array.Length;
		int num2 = x - num / 2;
		int num3 = 0;
		for (int num4 = num - 1; num4 >= 0; num4--)
		{
			float num5 = Mathf.Cos(-1f * Time.unscaledTime * 3f + (float)num4 * 0.1f);
			num5 = Mathf.Clamp(1f + num5, 0f, 2f) + 0.5f;
			num5 *= 4f;
			num3 = (int)num5;
			SHGUI.current.SetPixelBack(array[num4], num2 + num4, y + num3, color);
		}
	}

	private void drawStaticVerticalSineWord(string label, int x, int y, char color = 'w')
	{
		char[] array = label.ToCharArray();
		int num = array.Length;
		int num2 = 0;
		for (int num3 = num - 1; num3 >= 0; num3--)
		{
			float num4 = Mathf.Cos(-1f * Time.unscaledTime * 3f + (float)num3 * 0.51f);
			num4 = Mathf.Clamp(1f + num4, 0f, 2f) + 0.5f;
			num4 *= 4f;
			num2 = (int)num4;
			num2 -= 2;
			int num5 = (num3 + (int)(Time.unscaledTime * 3f)) % num;
			SHGUI.current.SetPixelFront(array[num5], x + num2, y + num3, color);
		}
	}

	private void drawWarezDecoration(string label, int x, int y, int offset, char color = 'w')
	{
		char[] array = label.ToCharArray();
		int num = array.Length;
		for (int i = 0; i < num; i++)
		{
			SHGUI.current.SetPixelFront(array[i], x - offset - i, y, color);
			SHGUI.current.SetPixelFront(array[i], x + offset + i, y, color);
		}
	}

	private void drawMarquee(string label, int xstart, int xend, int y, char color = 'w')
	{
		char[] array = label.ToCharArray();
		int num = array.Length;
		int num2 = (int)(Time.unscaledTime * 7f);
		for (int i = xstart; i <= xend; i++)
		{
			num2 %= num;
			SHGUI.current.SetPixelFront(array[num2++], i, y, color);
		}
	}

	private void drawMoreScreen()
	{
		if (!playingMusic)
		{
			highlightTimer += Time.unscaledDeltaTime;
			if (highlightTimer > 0.4f)
			{
				StartMusic();
			}
		}
		int num = 28;
		int num2 = 1;
		int i = num2 + 1;
		int num3 = num + appWidth / 2;
		drawStaticSineWord(" ", 27, 1);
		drawStaticSineWord("GALLARIXMINDCONTROLDELETE", num3, 5, '1');
		drawWarezDecoration("≡≡==----", num3, 9, 3, '9');
		drawWarezDecoration("   :::--", num3, 10, 5, '9');
		if (wordArt != null)
		{
			for (int j = 0; j < wordArt.Length; j++)
			{
				printLineAlignedToLeft(wordArt[j], num, i++);
			}
		}
		printLine(" ", num, i++);
		printShimmeringLine("Upsell.TeamGALLARIX".T(), num3, i++, '9');
		printLine("Upsell.ProudlyPresents".T(), num3, i++, '9');
		printLine(" ", num, i++);
		printBlinkingLine("GALLARIX:", num3, i++);
		printBlinkingLine("MIND CONTROL DELETE", num3, i++);
		for (int k = 1; k <= 5; k++)
		{
			printLineAlignedToLeft(("Upsell.More0" + k).T(), num, i++);
		}
		drawMoreButton("Upsell.More".T(), num3, num2 + 17);
		drawMarquee("Upsell.More".T() + " ", num - 1, num + appWidth, num2);
		drawMarquee("Upsell.More".T() + " ▲ ", num, num + appWidth - 1, num2 + appHeight - 1);
	}

	public override void Redraw(int offx, int offy)
	{
		drawMoreScreen();
		base.Redraw(offx, offy);
	}

	public override void Kill()
	{
		base.Kill();
	}

	public static void Redraw()
	{
		loadingMore = false;
		Instance.Redraw(0, 0);
	}

	public static void OnDehighlight()
	{
		StopMusic();
	}

	private static void StartMusic()
	{
		if (!playingMusic)
		{
			playingMusic = true;
			clip = AudioManager.AudioClips["Sounds/SH_KeyGen"];
			AudioManager.Instance.PlayLoopedTerminalClip(clip, 0.45f, AudioManager.Instance.mixerInterfaceSFX);
		}
	}

	private static void StopMusic()
	{
		highlightTimer = 0f;
		AudioManager.Instance.StopLoopedClip(clip);
		playingMusic = false;
	}
}
