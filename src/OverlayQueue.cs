/*
 * Plays a sequence of full-screen overlays (text, images and movies) one at a time, fading each
 * one in and out over its lifetime. Each static Show helper builds a single OverlayObject and
 * passes it to Load, which replaces whatever is queued and at once shows the first item through
 * DisplayNext. Every frame, Update advances a timer or reads the movie's playback position, and
 * moves on when the current item has finished. UpdateFade then turns that progress into an alpha
 * and a volume, and writes them to the GUIText, to the item's material or to the movie material.
 * When the queue runs empty, a long-lived invisible placeholder becomes the current item, so
 * per-frame code always has an object to read.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Awake reads these three components with GetComponent and uses them with no null checks, so these
/// attributes are what keeps them present on this GameObject.
/// </summary>
[RequireComponent(typeof(GUIText))]
[RequireComponent(typeof(MoviePlayer))]
[RequireComponent(typeof(AudioSource))]
[AddComponentMenu("SUPERHOT/Omni/Overlay Queue")]
public class OverlayQueue : MonoBehaviour
{
	/// <summary>
	/// Sets up shared state in a fixed order. The materials must exist before CreateDummyObject,
	/// which takes defaultMaterials[0], and before the movie material is assigned. currentObject
	/// must be non-null before the first Update or Load, because UpdateTimer, UpdateFade and
	/// ClearDisplay read it without checks. A scene object named TextCamera with a Camera component
	/// is required here.
	/// </summary>
	void Awake()
	{
		// Every static helper goes through THIS, so none of them can be called before this Awake
		// has run; a later instance's Awake replaces the reference.
		THIS = this;
		LoadFonts();
		CreateDefaultMaterials();
		textDisplay = GetComponent<GUIText>();
		movieDisplay = GetComponent<MoviePlayer>();
		audioSource = GetComponent<AudioSource>();
		textCamera = GameObject.Find("TextCamera").GetComponent<Camera>();
		childTextGameObjects = new List<GUIText>();
		CreateDummyObject();

		movieDisplay.drawToScreen = true;
		// ClearDisplay writes a zero-alpha colour into movieDisplay.material, so a material must
		// be assigned before any item is shown; index 2 is the one built from the Additive overlay
		// shader.
		movieDisplay.material = defaultMaterials[2];
	}

	// Update is called once per frame
	void Update()
	{
		UpdateTimer();
		UpdateFade();
	}

	/// <summary>
	/// Ends the current item. Movies finish when playback reaches the clip length, and every other
	/// type finishes when the timer passes its duration. The timer is advanced after the check, so
	/// an item just shown by DisplayNext starts with one frame's delta already counted. The
	/// placeholder has a duration of 9999, so an empty queue rests there until new items are
	/// loaded.
	/// </summary>
	private void UpdateTimer()
	{
		if ((currentObject.type == OverlayType.Movie && movieDisplay.videoTime / movieDisplay.lengthSeconds >= 1f)
		 || (currentObject.type != OverlayType.Movie && timer > currentObject.duration))
		{
			DisplayNext();
		}

		// Each item chooses whether its timing follows Time.timeScale; unscaled delta keeps the
		// overlay moving while the game is slowed or paused.
		timer += currentObject.delta == OverlayDelta.Unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
	}

	#region Interaction

	public static OverlayQueue THIS;
	/// <summary>
	/// Pending items; the top of the stack is the next one DisplayNext shows.
	/// </summary>
	private Stack<OverlayObject> objectStack = new Stack<OverlayObject>();

	/// <summary>
	/// Indexed by the integer value of TextOverlayFonts and filled in LoadFonts.
	/// </summary>
	public static Font[] fonts;

	/// <summary>
	/// The item on screen. After Awake it is never null, because an empty queue falls back to the
	/// placeholder from CreateDummyObject.
	/// </summary>
	private OverlayObject currentObject;
	/// <summary>
	/// Seconds since the current item was shown, in scaled or unscaled time as the item chooses; it
	/// is reset only in DisplayNext.
	/// </summary>
	private float timer;

	private GUIText textDisplay;
	private MoviePlayer movieDisplay;
	private AudioSource audioSource;
	private Camera textCamera;

	/// <summary>
	/// Built in Awake and indexed by the integer value of the item's OverlayMaterial option.
	/// </summary>
	private List<Material> defaultMaterials;
	/// <summary>
	/// The current item's colour, with its alpha replaced by the fade curve on each frame.
	/// </summary>
	private Color fadeColor;
	/// <summary>
	/// One GUIText child per line in stretch mode; ClearText destroys them and empties the list.
	/// </summary>
	private List<GUIText> childTextGameObjects;

	/// <summary>
	/// Replaces the queue rather than adding to it. Pending items are discarded, and the item on
	/// screen is cut off in favour of the first active item in the array.
	/// </summary>
	public static void Load(OverlayObject[] objects)
	{
		THIS.LoadInternal(objects);
	}

	#region Informative

	/// <summary>
	/// Displays text defaultly.
	/// </summary>
	/// <param name="text">Text.</param>
	/// <param name="duration">Duration.</param>
	public static void ShowTextTMP(string text, float duration)
	{
		OverlayObject obj = new OverlayObject().SetType(OverlayType.TextMeshPro).SetText(text).SetDuration(duration);
		Load(new OverlayObject[] { obj });
	}

	/// <summary>
	/// Displays text defaultly.
	/// </summary>
	/// <param name="text">Text.</param>
	/// <param name="duration">Duration.</param>
	public static void ShowText(string text, float duration)
	{
		OverlayObject obj = new OverlayObject().SetType(OverlayType.Text).SetText(text).SetDuration(duration);
		Load(new OverlayObject[] { obj });
	}

	/// <summary>
	/// Displays a text with defined color.
	/// </summary>
	/// <param name="text">Text.</param>
	/// <param name="duration">Duration.</param>
	/// <param name="color">Color.</param>
	public static void ShowText(string text, float duration, Color color)
	{
		OverlayObject obj = new OverlayObject().SetType(OverlayType.Text).SetText(text).SetDuration(duration).SetColor(color);
		Load(new OverlayObject[] { obj });
	}

	/// <summary>
	/// Displays the text with an audio clip, defined color and volume.
	/// </summary>
	/// <param name="text">Text.</param>
	/// <param name="duration">Duration.</param>
	/// <param name="audio">The Audio Clip.</param>
	/// <param name="volume">Volume.</param>
	public static void ShowText(string text, float duration, AudioClip audio, float volume)
	{
		// Mute is cleared explicitly so that PlayAudio plays the supplied clip.
		OverlayObject obj = new OverlayObject().SetType(OverlayType.Text).SetText(text).SetDuration(duration).SetAudio(audio).SetVolume(volume).SetMute(false);
		Load(new OverlayObject[] { obj });
	}

	/// <summary>
	/// Displays the text with defined color and fade.
	/// </summary>
	/// <param name="text">Text.</param>
	/// <param name="duration">Duration.</param>
	/// <param name="color">Color.</param>
	/// <param name="fade">Fade.</param>
	public static void ShowText(string text, float duration, Color color, Vector2 fade, float volume = 1f, bool mute = false)
	{
		OverlayObject obj = new OverlayObject().SetType(OverlayType.Text).SetText(text).SetDuration(duration).SetColor(color).SetFade(fade).SetVolume(volume).SetMute(mute);
		Load(new OverlayObject[] { obj });
	}

	/// <summary>
	/// Displays a text with defined screen mode, sizin by font size and width respectively/
	/// </summary>
	/// <param name="text"></param>
	/// <param name="duration"></param>
	/// <param name="mode">Screen mode.</param>
	/// <param name="size">Size of the letters.</param>
	/// <param name="color">Color.</param>
	/// <param name="fade">Fade.</param>
	public static void ShowText(string text, float duration, TextScreenMode mode, int size, Color color, Vector2 fade, float volume = 1f, bool mute = false, OverlayCallbackDrawer callback = OverlayCallbackDrawer.None)
	{
		OverlayObject obj = new OverlayObject()
			.SetType(OverlayType.Text)
			.SetText(text)
			.SetTextScreenMode(mode)
			.SetTextSize(size)
			.SetDuration(duration)
			.SetColor(color)
			.SetFade(fade)
			.SetVolume(volume)
			.SetMute(mute)
			.SetCallback(callback);

		Load(new OverlayObject[] { obj });
	}

	/// <summary>
	/// Displays a text in a customly size, color, sound.. In example.
	/// </summary>
	public static void ShowText(string text, float duration, int size, TextScreenMode mode, Color color, Vector2 fade, AudioClip audio, float volume = 1f, OverlayCallbackDrawer callback = OverlayCallbackDrawer.None)
	{
		OverlayObject obj = new OverlayObject()
			.SetType(OverlayType.Text)
			.SetText(text)
			.SetTextScreenMode(mode)
			.SetTextSize(size)
			.SetDuration(duration)
			.SetColor(color)
			.SetFade(fade)
			.SetAudio(audio)
			.SetVolume(volume)
			.SetMute(false)
			.SetCallback(callback);

		Load(new OverlayObject[] { obj });
	}

	public static void ShowTextQuick(string text)
	{
		// A fade of (0.05, 0.95) over one second gives a 0.05 s fade-in, 0.9 s at full alpha and a
		// 0.05 s fade-out.
		OverlayObject obj = new OverlayObject()
			.SetType(OverlayType.Text)
			.SetText(text)
			.SetFont(TextOverlayFonts.RobotoThin)
			.SetDuration(1f)
			.SetFade(new Vector2(0.05f, 0.95f));

		Load(new OverlayObject[] { obj });
	}

	public static void ShowTextQuickSilent(string text)
	{
		// SetMute(true) makes PlayAudio skip the fixed clip it would otherwise play for a
		// non-movie item that has no audio of its own.
		OverlayObject obj = new OverlayObject()
			.SetType(OverlayType.Text)
			.SetText(text)
			.SetFont(TextOverlayFonts.RobotoThin)
			.SetDuration(1f)
			.SetFade(new Vector2(0.05f, 0.95f))
			.SetMute(true);

		Load(new OverlayObject[] { obj });
	}

	public static void ShowTextBlurred(string text)
	{
		OverlayObject obj = new OverlayObject()
			.SetType(OverlayType.Text)
			.SetText(text)
			.SetMaterial(OverlayMaterial.Blur)
			.SetDuration(1f)
			.SetFade(new Vector2(0.05f, 0.95f));

		Load(new OverlayObject[] { obj });
	}

	public static void ShowTextBloomed(string text)
	{
		OverlayObject obj = new OverlayObject()
			.SetType(OverlayType.Text)
			.SetText(text)
			.SetMaterial(OverlayMaterial.Bloom)
			.SetDuration(1f)
			.SetFade(new Vector2(0.05f, 0.95f));

		Load(new OverlayObject[] { obj });
	}

	#endregion

	#region Image

	/// <summary>
	/// Displays a image.
	/// </summary>
	/// <param name="texture">Texture.</param>
	/// <param name="duration">Duration.</param>
	public static void ShowImage(Texture2D texture, float duration)
	{
		OverlayObject obj = new OverlayObject().SetType(OverlayType.Image).SetTexture(texture).SetDuration(duration);

		Load(new OverlayObject[] { obj });
	}

	/// <summary>
	/// Displays a image with defined color.
	/// </summary>
	/// <param name="texture">Texture.</param>
	/// <param name="color">Color.</param>
	public static void ShowImage(Texture2D texture, float duration, Color color)
	{
		OverlayObject obj = new OverlayObject().SetType(OverlayType.Image).SetTexture(texture).SetDuration(duration).SetColor(color);

		Load(new OverlayObject[] { obj });
	}

	/// <summary>
	/// Displays a image with defined color and material. Additive, Transparent, etc.
	/// </summary>
	/// <param name="texture">Texture.</param>
	/// <param name="color">Color.</param>
	/// <param name="material">Material.</param>
	public static void ShowImage(Texture2D texture, float duration, Color color, OverlayMaterial material)
	{
		OverlayObject obj = new OverlayObject().SetType(OverlayType.Image).SetTexture(texture).SetDuration(duration).SetColor(color).SetMaterial(material);

		Load(new OverlayObject[] { obj });
	}

	/// <summary>
	/// Displays a image with defined color and custom material.
	/// </summary>
	/// <param name="texture">Texture.</param>
	/// <param name="color">Color.</param>
	/// <param name="material">Material.</param>
	public static void ShowImage(Texture2D texture, float duration, Color color, Material material)
	{
		// The Material overload stores the given material, and the OverlayMaterial.Custom call
		// selects the custom option, which DisplayImage checks before it falls back to a default.
		OverlayObject obj = new OverlayObject().SetType(OverlayType.Image).SetTexture(texture).SetDuration(duration).SetColor(color).SetMaterial(material).SetMaterial(OverlayMaterial.Custom);

		Load(new OverlayObject[] { obj });
	}

	/// <summary>
	/// Displays a image with defined screen mode information.
	/// </summary>
	/// <param name="texture">Texture.</param>
	/// <param name="mode">Mode.</param>
	/// <param name="rect">Rect if {mode}, otherwise none.</param>
	public static void ShowImage(Texture2D texture, float duration, ImageScreenMode mode, Rect rect = new Rect())
	{
		// A default Rect has zero size, so the rect matters only in the custom-rectangle mode,
		// where DrawImage copies it unchanged.
		OverlayObject obj = new OverlayObject().SetType(OverlayType.Image).SetTexture(texture).SetDuration(duration).SetImageScreenMode(mode).SetCustomRect(rect);

		Load(new OverlayObject[] { obj });
	}

	/// <summary>
	/// Displays a image with defined size mode, material and color.
	/// </summary>
	/// <param name="texture">Texture.</param>
	/// <param name="color">Color.</param>
	/// <param name="material">Material.</param>
	/// <param name="mode">Mode.</param>
	/// <param name="rect">Rect if {mode}, otherwise none.</param>
	public static void ShowImage(Texture2D texture, float duration, Color color, OverlayMaterial material, ImageScreenMode mode, Rect rect = new Rect())
	{
		OverlayObject obj = new OverlayObject().SetType(OverlayType.Image).SetTexture(texture).SetDuration(duration).SetColor(color).SetMaterial(material).SetImageScreenMode(mode).SetCustomRect(rect);

		Load(new OverlayObject[] { obj });
	}

	/// <summary>
	/// Displays a image with defined image queue information.
	/// </summary>
	/// <param name="texture">Texture.</param>
	/// <param name="color">Color.</param>
	/// <param name="fade">Fade.</param>
	/// <param name="material">Material.</param>
	/// <param name="mode">Mode.</param>
	/// <param name="volume">Volume.</param>
	/// <param name="mute">If set to <c>true</c> mute.</param>
	/// <param name="callback">Callback.</param>
	public static void ShowImage(Texture2D texture, float duration, Color color, Vector2 fade, OverlayMaterial material = OverlayMaterial.Default, ImageScreenMode mode = ImageScreenMode.Stretch, float volume = 1f, bool mute = false, OverlayCallbackDrawer callback = OverlayCallbackDrawer.None)
	{
		OverlayObject obj = new OverlayObject().SetType(OverlayType.Image).SetTexture(texture).SetDuration(duration).SetColor(color).SetMaterial(material).SetImageScreenMode(mode).SetFade(fade).SetVolume(volume).SetMute(mute).SetCallback(callback);

		Load(new OverlayObject[] { obj });
	}

	/// <summary>
	/// Displays a image with defined image queue information with custom audio clip.
	/// </summary>
	/// <param name="texture">Texture.</param>
	/// <param name="color">Color.</param>
	/// <param name="fade">Fade.</param>
	/// <param name="audio">Audio.</param>
	/// <param name="material">Material.</param>
	/// <param name="mode">Mode.</param>
	/// <param name="volume">Volume.</param>
	/// <param name="callback">Callback.</param>
	public static void ShowImage(Texture2D texture, float duration, Color color, Vector2 fade, AudioClip audio, OverlayMaterial material = OverlayMaterial.Default, ImageScreenMode mode = ImageScreenMode.Stretch, float volume = 1f, OverlayCallbackDrawer callback = OverlayCallbackDrawer.None)
	{
		OverlayObject obj = new OverlayObject().SetType(OverlayType.Image).SetTexture(texture).SetDuration(duration).SetColor(color).SetMaterial(material).SetImageScreenMode(mode).SetFade(fade).SetAudio(audio).SetVolume(volume).SetMute(false).SetCallback(callback);

		Load(new OverlayObject[] { obj });
	}

	/// <summary>
	/// Fade fractions apply to the duration, so at 2 s the fade-in and the fade-out each last 0.1
	/// s.
	/// </summary>
	public static void ShowImageQuick(Texture2D texture, Color color, float duration = 1f)
	{
		OverlayObject obj = new OverlayObject()
			.SetType(OverlayType.Image)
			.SetTexture(texture)
			.SetDuration(duration)
			.SetColor(color)
			.SetFade(new Vector2(0.05f, 0.95f));

		Load(new OverlayObject[] { obj });
	}

	public static void ShowImageQuickSilent(Texture2D texture, Color color, float duration = 1f)
	{
		OverlayObject obj = new OverlayObject()
			.SetType(OverlayType.Image)
			.SetTexture(texture)
			.SetDuration(duration)
			.SetColor(color)
			.SetFade(new Vector2(0.05f, 0.95f))
			.SetMute(true);

		Load(new OverlayObject[] { obj });
	}

	public static void ShowImageAdditive(Texture2D texture, Color color, float duration = 1f)
	{
		OverlayObject obj = new OverlayObject()
			.SetType(OverlayType.Image)
			.SetTexture(texture)
			.SetDuration(duration)
			.SetColor(color)
			.SetMaterial(OverlayMaterial.Add)
			.SetFade(new Vector2(0.05f, 0.95f));

		Load(new OverlayObject[] { obj });
	}

	public static void ShowImageMultiply(Texture2D texture, Color color, float duration = 1f)
	{
		OverlayObject obj = new OverlayObject()
			.SetType(OverlayType.Image)
			.SetTexture(texture)
			.SetDuration(duration)
			.SetColor(color)
			.SetMaterial(OverlayMaterial.Multiply)
			.SetFade(new Vector2(0.05f, 0.95f));

		Load(new OverlayObject[] { obj });
	}

	public static void ShowImageBlurred(Texture2D texture, Color color, float duration = 1f)
	{
		OverlayObject obj = new OverlayObject()
			.SetType(OverlayType.Image)
			.SetTexture(texture)
			.SetDuration(duration)
			.SetColor(color)
			.SetMaterial(OverlayMaterial.Blur)
			.SetFade(new Vector2(0.05f, 0.95f));

		Load(new OverlayObject[] { obj });
	}

	#endregion

	#region Movie

	public static void ShowMovie(TextAsset movie)
	{
		// No duration is set, because movie items end when playback reaches the clip length, not
		// on the timer.
		OverlayObject obj = new OverlayObject().SetType(OverlayType.Movie).SetMovie(movie);

		Load(new OverlayObject[] { obj });
	}

	public static void ShowMovie(TextAsset movie, Color color)
	{
		OverlayObject obj = new OverlayObject().SetType(OverlayType.Movie).SetMovie(movie).SetColor(color);

		Load(new OverlayObject[] { obj });
	}

	public static void ShowMovie(TextAsset movie, Color color, OverlayMaterial material = OverlayMaterial.Default)
	{
		OverlayObject obj = new OverlayObject().SetType(OverlayType.Movie).SetMovie(movie).SetColor(color).SetMaterial(material);

		Load(new OverlayObject[] { obj });
	}

	public static void ShowMovie(TextAsset movie, Color color, Material material)
	{
		// As with images, the second SetMaterial call selects the custom option so that the
		// supplied material is kept for the player.
		OverlayObject obj = new OverlayObject().SetType(OverlayType.Movie).SetMovie(movie).SetColor(color).SetMaterial(material).SetMaterial(OverlayMaterial.Custom);

		Load(new OverlayObject[] { obj });
	}

	public static void ShowMovie(TextAsset movie, Color color, Vector2 fade, AudioClip audio, OverlayMaterial material = OverlayMaterial.Default, MoviePlayerBase.ScreenMode mode = MoviePlayerBase.ScreenMode.StretchToFill)
	{
		// Supplying a clip makes PlayAudio mute the movie's AudioSource, so the clip is heard
		// instead.
		OverlayObject obj = new OverlayObject().SetType(OverlayType.Movie).SetMovie(movie).SetColor(color).SetMaterial(material).SetMovieScreenMode(mode).SetFade(fade).SetAudio(audio).SetMute(false);

		Load(new OverlayObject[] { obj });
	}

	public static void ShowMovie(TextAsset movie, Color color, Vector2 fade, OverlayMaterial material = OverlayMaterial.Default, MoviePlayerBase.ScreenMode mode = MoviePlayerBase.ScreenMode.Normal, float volume = 1f, bool mute = false, OverlayCallbackDrawer callback = OverlayCallbackDrawer.None)
	{
		OverlayObject obj = new OverlayObject().SetType(OverlayType.Movie).SetMovie(movie).SetColor(color)
			.SetMaterial(material).SetMovieScreenMode(mode).SetFade(fade).SetVolume(volume).SetMute(mute).SetCallback(callback);

		Load(new OverlayObject[] { obj });
	}

	public static void ShowMovie(TextAsset movie, Color color, Vector2 fade, AudioClip audio, OverlayMaterial material = OverlayMaterial.Default, MoviePlayerBase.ScreenMode mode = MoviePlayerBase.ScreenMode.Normal, float volume = 1f, OverlayCallbackDrawer callback = OverlayCallbackDrawer.None)
	{
		OverlayObject obj = new OverlayObject().SetType(OverlayType.Movie).SetMovie(movie).SetColor(color).SetMaterial(material)
			.SetMovieScreenMode(mode).SetFade(fade).SetAudio(audio).SetVolume(volume).SetMute(false).SetCallback(callback);

		Load(new OverlayObject[] { obj });
	}

	public static void ShowMovieQuick(TextAsset movie, OverlayMaterial material = OverlayMaterial.Default)
	{
		OverlayObject obj = new OverlayObject()
			.SetType(OverlayType.Movie)
			.SetMovie(movie)
			.SetMaterial(material)
			.SetFade(new Vector2(0.05f, 0.95f));

		Load(new OverlayObject[] { obj });
	}

	public static void ShowMovieAdditive(TextAsset movie, Color color)
	{
		OverlayObject obj = new OverlayObject()
			.SetType(OverlayType.Movie)
			.SetMovie(movie)
			.SetColor(color)
			.SetMaterial(OverlayMaterial.Add)
			.SetFade(new Vector2(0.05f, 0.95f));

		Load(new OverlayObject[] { obj });
	}

	public static void ShowMovieMultiply(TextAsset movie, Color color)
	{
		OverlayObject obj = new OverlayObject()
			.SetType(OverlayType.Movie)
			.SetMovie(movie)
			.SetColor(color)
			.SetMaterial(OverlayMaterial.Multiply)
			.SetFade(new Vector2(0.05f, 0.95f));

		Load(new OverlayObject[] { obj });
	}

	public static void ShowMovieBlurred(TextAsset movie, Color color)
	{
		OverlayObject obj = new OverlayObject()
			.SetType(OverlayType.Movie)
			.SetMovie(movie)
			.SetColor(color)
			.SetMaterial(OverlayMaterial.Blur)
			.SetFade(new Vector2(0.05f, 0.95f));

		Load(new OverlayObject[] { obj });
	}

	#endregion

	#endregion

	#region Process

	private void LoadInternal(OverlayObject[] objects)
	{
		//Most important objects in the queue should be pushed onto the stack last
		objectStack.Clear();
		// Pushing in reverse leaves objects[0] on top, so items play in array order: [A, B, C] is
		// pushed as C, B, A and popped as A, B, C.
		for (int i = objects.Length - 1; i >= 0; i--)
		{
			objectStack.Push(objects[i]);
		}

		// Shows the first item at once and clears whatever was on screen; an empty array leaves
		// only the placeholder.
		DisplayNext();
	}

	/// <summary>
	/// Clears the previous item's text, texture, movie, colour and sound, then pops items until it
	/// finds an active one. Inactive items, and items whose content is missing (through the Display
	/// methods), are skipped by calling back in here, one call level per skipped item. When nothing
	/// is left, it installs the placeholder.
	/// </summary>
	private void DisplayNext()
	{
		ClearDisplay();

		if (objectStack.Count > 0)
		{
			currentObject = objectStack.Pop();
			if (!currentObject.active)
			{
				DisplayNext();
				return;
			}

			// Reset before DisplayObject so that the new item's fade starts from zero progress.
			timer = 0f;
			DisplayObject();
		}
		else
		{
			//Display a transparent plane so the last content get time to fade out
			CreateDummyObject();
		}
	}

	/// <summary>
	/// Dispatches on the item type, then applies colour, audio and callback only for the item that
	/// actually ended up on screen.
	/// </summary>
	private void DisplayObject()
	{
		// Kept so the code can detect whether a Display method skipped this item by calling
		// DisplayNext.
		OverlayObject shown = currentObject;
		switch (currentObject.type)
		{
		case OverlayType.Text:
			DisplayText();
			break;
		case OverlayType.Image:
			DisplayImage();
			break;
		case OverlayType.Movie:
			DisplayMovie();
			break;
		}

		// A skipped item has already handed over to the next one, which set itself up.
		if (!object.ReferenceEquals(currentObject, shown)) return;

		// Seeds fadeColor with the item's full colour; UpdateFade then rescales only its alpha.
		fadeColor = currentObject.color;
		PlayAudio();
		SpawnCallback();
	}

	/// <summary>
	/// Stretch mode builds one child GUIText per line, and the other modes use this component's own
	/// GUIText with the item's font size. If the material option's integer value is not zero, the
	/// laid-out text is rendered to a texture and the live text is removed. The material is then
	/// taken from the defaults by that value, or kept for Custom.
	/// </summary>
	private void DisplayText()
	{
		if (currentObject.text == null)
		{
			DisplayNext();
			return;
		}

		if (currentObject.textScreenMode == TextScreenMode.Stretch)
		{
			StretchText();
		}
		else
		{
			textDisplay.text = currentObject.text;
			textDisplay.fontSize = currentObject.size;
		}

		//Convert text into a texture so any material/shader can be used on it
		//A shader could be a lens distortion or a scanline effect ^^
		if ((int)currentObject.materialDropdown != 0)
		{
			// The render has to come after the layout above and before ClearText removes the text
			// objects.
			currentObject.texture = GUITextToTexture.Render(currentObject.color);
			ClearText();

			if (currentObject.materialDropdown != OverlayMaterial.Custom)
			{
				currentObject.material = defaultMaterials[(int)currentObject.materialDropdown];
			}
			else
			{
				//Provided material is null, so set a at least transparent one
				if (currentObject.material == null) currentObject.material = defaultMaterials[1];
			}
		}
	}

	/// <summary>
	/// Only chooses the material; the texture is drawn with it in DrawImage. Options other than
	/// Custom take the default material at the option's integer value.
	/// </summary>
	private void DisplayImage()
	{
		if (currentObject.texture == null)
		{
			DisplayNext();
			return;
		}

		if (currentObject.materialDropdown != OverlayMaterial.Custom)
		{
			currentObject.material = defaultMaterials[(int)currentObject.materialDropdown];
		}
		else
		{
			//Provided material is null, so set a at least transparent one
			if (currentObject.material == null || (int)currentObject.materialDropdown == 0) currentObject.material = defaultMaterials[1];
		}
	}

	/// <summary>
	/// Restarts playback from zero and copies the item's screen mode and custom rect to the player.
	/// The material is set on the player rather than on the item, which is why UpdateFade colours
	/// movieDisplay.material for movies.
	/// </summary>
	private void DisplayMovie()
	{
		if (currentObject.movie == null)
		{
			DisplayNext();
			return;
		}

		movieDisplay.Load(currentObject.movie, null);
		movieDisplay.videoTime = 0f;
		movieDisplay.play = true;
		movieDisplay.screenMode = currentObject.movieScreenMode;
		movieDisplay.customScreenRect = currentObject.customRect;

		if (currentObject.materialDropdown != OverlayMaterial.Custom)
		{
			movieDisplay.material = defaultMaterials[(int)currentObject.materialDropdown];
		}
		else
		{
			//Provided material is null, so set a at least transparent one
			if (currentObject.material == null || (int)currentObject.materialDropdown == 0)
				movieDisplay.material = defaultMaterials[1];
			else
				movieDisplay.material = currentObject.material;
		}
	}

	/// <summary>
	/// Maps progress through the item (0 to 1) to a trapezoid: alpha and volume rise linearly until
	/// fade.x, hold steady, and fall after fade.y. With a fade of (0.05, 0.95), progress 0.025
	/// gives half alpha and half volume, 0.5 gives full, and 0.975 gives half again.
	/// </summary>
	private void UpdateFade()
	{
		float progress;
		if(currentObject.type == OverlayType.Movie)
		{
			// Movie progress comes from the playback position, so the fade follows the clip rather
			// than a duration.
			progress = movieDisplay.videoTime / movieDisplay.lengthSeconds;
		}
		else
		{
			progress = timer / currentObject.duration;
		}

		if (progress < currentObject.fade.x)
		{
			//intro
			fadeColor.a = currentObject.color.a * progress / currentObject.fade.x;
			audioSource.volume = currentObject.volume * (progress / currentObject.fade.x);
		}
		else if (progress > currentObject.fade.y)
		{
			//outro
			fadeColor.a = currentObject.color.a * (1f - progress) / (1f - currentObject.fade.y);
			audioSource.volume = currentObject.volume * ((1f - progress) / (1f - currentObject.fade.y));
		}
		else
		{
			//main
			fadeColor.a = currentObject.color.a;
			audioSource.volume = currentObject.volume;
		}

		// Outside 0 to 1 the last colour is left in place. This also keeps the outro formula from
		// writing a negative alpha in the frame where the timer has passed the duration but the
		// item has not yet switched.
		if (progress >= 0f && progress <= 1f)
		{
			switch (currentObject.type)
			{
			case OverlayType.Text:
				// A material value of zero means the text is still live GUIText; otherwise it was
				// rendered to a texture, and its material carries the colour.
				if ((int)currentObject.materialDropdown == 0)
				{
					if (currentObject.textScreenMode == TextScreenMode.Stretch)
					{
						SetColorInChildTextGameObjects(fadeColor);
					}
					else
					{
						textDisplay.color = fadeColor;
					}
				}
				else
				{
					// _MainColor is the colour property set on every overlay material;
					// CreateDefaultMaterials starts it at transparent white.
					currentObject.material.SetColor("_MainColor", fadeColor);
				}
				break;
			case OverlayType.Image:
				currentObject.material.SetColor("_MainColor", fadeColor);
				break;
			case OverlayType.Movie:
				movieDisplay.material.SetColor("_MainColor", fadeColor);
				break;
			}
		}
	}

	/// <summary>
	/// Works out a screen rectangle for the item's texture and draws it with the item's material.
	/// Crop fits the whole texture on screen with bars, and Fill covers the screen with the
	/// overflow centred off-screen. For example, on 1920x1080 (ratio 1.78) with a 2:1 texture, Crop
	/// gives height 960 at y 60, and Fill gives width 2160 at x -120. Items that are not images use
	/// the full-screen rect.
	/// </summary>
	private void DrawImage()
	{
		Rect rect = new Rect(0, 0, Screen.width, Screen.height);
		float textureRatio = (float)currentObject.texture.width / (float)currentObject.texture.height;
		float displayRatio = (float)Screen.width / (float)Screen.height;

		if (currentObject.type == OverlayType.Image)
		{
			switch (currentObject.imageScreenMode)
			{
			case ImageScreenMode.Crop:
				if (displayRatio < textureRatio)
				{
					rect.height = Mathf.Round(rect.width / textureRatio);
					rect.y = (Screen.height - rect.height) / 2f;
				}
				else
				{
					rect.width = Mathf.Round(rect.height * textureRatio);
					rect.x = (Screen.width - rect.width) / 2f;
				}
				break;
			case ImageScreenMode.Fill:
				if (displayRatio < textureRatio)
				{
					rect.width = Mathf.Round(Screen.height * textureRatio);
					rect.x = -(rect.width - Screen.width) / 2f;
				}
				else
				{
					rect.height = Mathf.Round(Screen.width / textureRatio);
					rect.y = -(rect.height - Screen.height) / 2f;
				}
				break;
			case ImageScreenMode.Stretch:
				// The rect already equals the screen, so these offsets come out as zero and the
				// texture is stretched across the whole screen.
				rect.x = Mathf.Round((Screen.width - rect.width) / 2f);
				rect.y = Mathf.Round((Screen.height - rect.height) / 2f);
				break;
			case ImageScreenMode.CustomRect:
				rect = currentObject.customRect;
				break;
			}
		}

		Event currentEvent = Event.current;
		// Draws only in the repaint pass when a GUI event is current, and always when there is no
		// current event.
		if (currentEvent == null || currentEvent.type == EventType.Repaint)
		{
			Graphics.DrawTexture(rect, currentObject.texture, currentObject.material);
		}
	}

	/// <summary>
	/// An unmuted item with no clip of its own plays a fixed resource clip, except movies, which
	/// unmute the AudioSource instead. A supplied clip goes through AudioManager, and for movies
	/// the AudioSource is muted so that only the clip is heard. A muted movie mutes its
	/// AudioSource. Clips sent to AudioManager use the item's volume as it stands; UpdateFade's
	/// volume ramp acts on this component's AudioSource.
	/// </summary>
	private void PlayAudio()
	{
		if(!currentObject.mute)
		{
			AudioClip clip;
			if (currentObject.audio == null)
			{
				if (currentObject.type != OverlayType.Movie)
				{
					clip = AudioManager.AudioClips["Sounds/Source/R_Migawka"];
					AudioManager.Instance.PlayClip(clip, null, currentObject.volume, AudioManager.Instance.mixerInterfaceSFX);
				}
				else
				{
					audioSource.mute = false;
				}
			}
			else
			{
				clip = currentObject.audio;
				AudioManager.Instance.PlayClip(clip, null, currentObject.volume, AudioManager.Instance.mixerInterfaceSFX);
				if (currentObject.type == OverlayType.Movie)
				{
					audioSource.mute = true;
				}
			}
		}
		else
		{
			if(currentObject.type == OverlayType.Movie)
			{
				audioSource.mute = true;
			}
		}
	}

	/// <summary>
	/// Adds a new OverlayCallback component to this GameObject for each item that has a callback
	/// option, set up with the item's duration; which option was chosen is not passed on here.
	/// </summary>
	private void SpawnCallback()
	{
		if (currentObject.overlayCallback != OverlayCallbackDrawer.None)
		{
			OverlayCallback oc = gameObject.AddComponent<OverlayCallback>();
			oc.Setup(currentObject.duration);
			oc.OnStart();
		}
	}

	/// <summary>
	/// The placeholder is a 1x1 texture with the first default material, which starts fully
	/// transparent, and a 9999 s duration, so per-frame code always has a valid item to read.
	/// </summary>
	private void CreateDummyObject()
	{
		currentObject = new OverlayObject();
		currentObject.duration = 9999;
		currentObject.texture = new Texture2D(1, 1);
		currentObject.material = defaultMaterials[0];
	}

	/// <summary>
	/// Removes what the previous item set up: destroys the line objects, drops the texture, stops
	/// the movie, hides the movie material with zero alpha and stops the AudioSource. It reads
	/// currentObject, so the placeholder from Awake is needed for the very first call.
	/// </summary>
	private void ClearDisplay()
	{
		ClearText();
		currentObject.texture = null;
		movieDisplay.play = false;
		fadeColor.a = 0f;
		movieDisplay.material.SetColor("_MainColor", fadeColor);
		GetComponent<AudioSource>().Stop();
	}

	private void ClearText()
	{
		for (int i = 0; i < childTextGameObjects.Count; i++)
		{
			Destroy(childTextGameObjects[i].gameObject);
		}
		childTextGameObjects.Clear();
		// StretchText shifts this transform vertically, so resetting it to the viewport centre
		// stops each stretched item from adding its offset to the last one.
		transform.localPosition = new Vector3(0.5f, 0.5f);
	}

	#endregion

	/// <summary>
	/// The array size follows the count of enum names, so every enum value used as an index must be
	/// below that count; a resource that fails to load leaves a null entry, because as yields null.
	/// </summary>
	private void LoadFonts()
	{
		fonts = new Font[Enum.GetNames(typeof(TextOverlayFonts)).Length];
		fonts[(int)TextOverlayFonts.RobotoBlack] = Resources.Load("Fonts/Roboto-Black") as Font;
		fonts[(int)TextOverlayFonts.RobotoBold] = Resources.Load("Fonts/Roboto-Bold") as Font;
		fonts[(int)TextOverlayFonts.RobotoLight] = Resources.Load("Fonts/Roboto-Light") as Font;
		fonts[(int)TextOverlayFonts.RobotoMedium] = Resources.Load("Fonts/Roboto-Medium") as Font;
		fonts[(int)TextOverlayFonts.RobotoRegular] = Resources.Load("Fonts/Roboto-Regular") as Font;
		fonts[(int)TextOverlayFonts.RobotoThin] = Resources.Load("Fonts/Roboto-Thin") as Font;
	}

	private void CreateDefaultMaterials()
	{
		// List positions match the integer values of OverlayMaterial used by the display methods.
		// The first two entries use the same transparent shader: index 0 belongs to plain text and
		// the placeholder, and index 1 is the fallback for a Custom item with no material.
		defaultMaterials = new List<Material>();
		defaultMaterials.Add(new Material(Shader.Find("SUPERHOT/Overlay/Transparent")));
		defaultMaterials.Add(new Material(Shader.Find("SUPERHOT/Overlay/Transparent")));
		defaultMaterials.Add(new Material(Shader.Find("SUPERHOT/Overlay/Additive")));
		defaultMaterials.Add(new Material(Shader.Find("SUPERHOT/Overlay/Multiply")));
		defaultMaterials.Add(new Material(Shader.Find("SUPERHOT/Overlay/Blur")));
		defaultMaterials.Add(new Material(Shader.Find("SUPERHOT/Overlay/Bloom")));

		// Every material starts fully transparent, so nothing shows until UpdateFade raises the
		// alpha.
		for (int i = 0; i < defaultMaterials.Count; i++)
		{
			defaultMaterials[i].SetColor("_MainColor", new Color(1f, 1f, 1f, 0f));
		}
	}

	/// <summary>
	/// Splits the text on ';' into separate centred lines, each sized to fit 90% of the screen
	/// width, then scales the block to fit and moves it up to sit around the middle. A leading '\\'
	/// forces the thin font, '/' the bold font, and '#' doubles the space the line may use; the
	/// marker character is removed.
	/// </summary>
	public void StretchText()
	{
		float width, height;
		string[] lines = currentObject.text.Split(';');

		width = 0.9f;
		// The height budget as a fraction of screen height: 1.35 for one line, 1.26 for several.
		height = (lines.Length == 1) ? (width * 1.5f) : (width * 1.4f);

		for (int i = 0; i < lines.Length; i++)
		{
			string line = lines[i];
			int forceFont = -1;
			// currentObject.text is overwritten for each line, because AddTextObject reads the
			// text from the item; after the loop it holds the last line without its marker.
			currentObject.text = line;
			float fontScale = 1f;

			if (line.Length > 0)
			{
				if (line[0] == '\\')
				{
					currentObject.text = line.Substring(1);
					forceFont = (int)TextOverlayFonts.RobotoThin;
				}
				else if (line[0] == '/')
				{
					currentObject.text = line.Substring(1);
					forceFont = (int)TextOverlayFonts.RobotoBold;
				}
				else if (line[0] == '#')
				{
					currentObject.text = line.Substring(1);
					fontScale = 2f;
				}
			}

			childTextGameObjects.Add(AddTextObject(currentObject, (int)(Screen.width * width * fontScale), (int)(Screen.height * height * fontScale), forceFont));
		}

		float lineSpacing = 0.35f;
		float y = 0f;
		float totalHeight = 0f;
		float maxWidth = 0f;

		// Stacks the lines downward, with each gap equal to 0.35 of the previous and current line
		// heights as screen fractions. On a 1000 px screen with two 100 px lines, the second sits
		// at y = -0.035 - 0.035 = -0.07.
		for (int i = 0; i < childTextGameObjects.Count; i++)
		{
			Rect r = childTextGameObjects[i].GetScreenRect();

			totalHeight += r.height;
			if (r.width > maxWidth) maxWidth = r.width;

			if (i != 0)
			{
				y -= childTextGameObjects[i - 1].GetScreenRect().height / Screen.height * lineSpacing;
				y -= r.height / Screen.height * lineSpacing;
			}

			childTextGameObjects[i].transform.localPosition = new Vector3(childTextGameObjects[i].transform.localPosition.x, y, childTextGameObjects[i].transform.localPosition.z);
		}

		// The block is scaled by the smaller of the width and height fits; for example, 1728 px
		// allowed and 2000 px measured gives 0.864. Empty lines can make these divisions NaN or
		// infinite, and then no scaling happens.
		float scaleW = (Screen.width * width) / maxWidth;
		float scaleH = Mathf.Min((Screen.height * height) / totalHeight, scaleW);
		if (!float.IsNaN(scaleH) && !float.IsInfinity(scaleH))
		{
			ScaleTextGameObjects(childTextGameObjects, scaleH);
			totalHeight *= scaleH;
		}

		//Now the final height is known, so correct the y position
		float fixYPos = 0f;
		// Moves the parent up by 0.35 of the block height beyond the first line, plus a fixed
		// 0.02. For a 200 px block whose first line is 100 px, on a 1000 px screen, this gives
		// 0.035 + 0.02 = 0.055.
		fixYPos = -childTextGameObjects[0].GetComponent<GUIText>().GetScreenRect().height / Screen.height * lineSpacing;
		fixYPos += totalHeight / Screen.height * lineSpacing;
		transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y + fixYPos + 0.02f, transform.localPosition.z);
	}

	/// <summary>
	/// Scales both the vertical offset and the font size of each line by the same factor, so the
	/// spacing stays in proportion; font sizes are truncated toward zero.
	/// </summary>
	protected void ScaleTextGameObjects(List<GUIText> g, float scale)
	{
		for (int i = 0; i < g.Count; i++)
		{
			g[i].transform.localPosition = new Vector3(g[i].transform.localPosition.x, g[i].transform.localPosition.y * scale, g[i].transform.localPosition.z);
			g[i].fontSize = (int)(g[i].GetComponent<GUIText>().fontSize * scale);
		}
	}

	/// <summary>
	/// Creates a centred GUIText child on the Text layer and upper-cases its text. It then sizes
	/// the font in two passes: an estimate from GetFittingFontSize, then a correction by the
	/// tighter of the width and height ratios measured from the screen rect. With 1000x500
	/// available and 800x200 measured, the width ratio 0.8 beats the height ratio 0.4, so the size
	/// grows by 1000/800.
	/// </summary>
	protected GUIText AddTextObject(OverlayObject obj, int availableWidth, int availableHeight, int forceFont = -1)
	{
		var go = new GameObject
		{
			transform =
			{
				parent = transform
			},
			name = "Text"
		};
		go.AddComponent<GUIText>().alignment = TextAlignment.Center;
		go.GetComponent<GUIText>().anchor = TextAnchor.MiddleCenter;
		go.layer = LayerMask.NameToLayer("Text");
		go.AddComponent<MeshRenderer>().material = TextManager.fonts[(int)obj.font].material;
		go.transform.localPosition = new Vector3(0f, 0f, 0f);

		GUIText gui = go.GetComponent<GUIText>();
		gui.color = obj.color;
		gui.text = obj.text;

		Font font = TextManager.fonts[(int)obj.font];
		// A forceFont of -1 keeps the item's font; any other value replaces the font for this line
		// only.
		if (forceFont != -1) font = TextManager.fonts[forceFont];

		gui.text = obj.text.ToUpper();
		gui.font = font;
		gui.GetComponent<Renderer>().material = font.material;
		gui.fontSize = GetFittingFontSize(gui.text, obj.font, availableWidth, availableHeight);

		// Empty text has no measurable rect, so the correction is skipped rather than dividing by
		// its size.
		if (!string.IsNullOrEmpty(gui.text))
		{
			if (gui.GetScreenRect().width / availableWidth > gui.GetScreenRect().height / availableHeight)
				gui.fontSize = (int)(gui.fontSize * availableWidth / gui.GetScreenRect().width);
			else
				gui.fontSize = (int)(gui.fontSize * availableHeight / gui.GetScreenRect().height);
		}

		return gui;
	}

	/// <summary>
	/// Estimates the size from the width and the character count alone: 1000 px for 10 characters
	/// gives 130.
	/// </summary>
	protected int GetFittingFontSize(string text, TextOverlayFonts font, int availableWidth, int availableHeight)
	{
		return (int)(availableWidth * 1.3f / text.Length);
	}

	/// <summary>
	/// Stretch mode does not use this component's own GUIText, so the faded colour has to reach
	/// every line object.
	/// </summary>
	private void SetColorInChildTextGameObjects(Color color)
	{
		for (int i = 0; i < childTextGameObjects.Count; i++)
		{
			childTextGameObjects[i].color = color;
		}
	}
}
