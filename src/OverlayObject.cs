/*
 * Serializable settings for one overlay: text, image or movie content with its screen mode,
 * timing, material, colour, audio and fade. Fields are only stored here. Each setter assigns one
 * field and returns the same instance, so calls chain, as in new
 * OverlayObject().SetType(...).SetText(...).
 */
using System;
using UnityEngine;

[Serializable]
public class OverlayObject
{
	public OverlayType type;

	public bool active;

	public float duration = 1f;

	public OverlayDelta delta;

	public string text;

	public int size;

	public TextOverlayFonts font;

	public TextScreenMode textScreenMode;

	public Texture2D texture;

	public ImageScreenMode imageScreenMode;

	public TextAsset movie;

	public MoviePlayerBase.ScreenMode movieScreenMode;

	public Rect customRect;

	public OverlayMaterial materialDropdown;

	public Material material;

	public Color color;

	public AudioClip audio;

	/// <summary>
	/// The inspector slider limits volume to 0..1, but SetVolume assigns any value unchecked.
	/// </summary>
	[Range(0f, 1f)]
	public float volume;

	public bool mute;

	public Vector2 fade;

	public OverlayCallbackDrawer overlayCallback;

	/// <summary>
	/// The defaults are active, Text, unscaled, white, full volume, fade (0, 1) and Stretch, Fill
	/// and Stretch screen modes. Duration is set to 0.5 here, which overrides the field
	/// initializer's 1.
	/// </summary>
	public OverlayObject()
	{
		active = true;
		type = OverlayType.Text;
		duration = 0.5f;
		delta = OverlayDelta.Unscaled;
		color = Color.white;
		volume = 1f;
		fade = new Vector2(0f, 1f);
		textScreenMode = TextScreenMode.Stretch;
		imageScreenMode = ImageScreenMode.Fill;
		movieScreenMode = MoviePlayerBase.ScreenMode.Stretch;
	}

	public OverlayObject SetType(OverlayType type)
	{
		this.type = type;
		return this;
	}

	public OverlayObject SetText(string text)
	{
		this.text = text;
		return this;
	}

	public OverlayObject SetTextSize(int size)
	{
		this.size = size;
		return this;
	}

	public OverlayObject SetFont(TextOverlayFonts font)
	{
		this.font = font;
		return this;
	}

	public OverlayObject SetTextScreenMode(TextScreenMode mode)
	{
		textScreenMode = mode;
		return this;
	}

	public OverlayObject SetTexture(Texture2D texture)
	{
		this.texture = texture;
		return this;
	}

	public OverlayObject SetImageScreenMode(ImageScreenMode mode)
	{
		imageScreenMode = mode;
		return this;
	}

	public OverlayObject SetMovie(TextAsset movie)
	{
		this.movie = movie;
		return this;
	}

	public OverlayObject SetMovieScreenMode(MoviePlayerBase.ScreenMode mode)
	{
		movieScreenMode = mode;
		return this;
	}

	public OverlayObject SetCustomRect(Rect rect)
	{
		customRect = rect;
		return this;
	}

	public OverlayObject SetDuration(float duration)
	{
		this.duration = duration;
		return this;
	}

	public OverlayObject SetDelta(OverlayDelta delta)
	{
		this.delta = delta;
		return this;
	}

	/// <summary>
	/// This overload stores only the dropdown choice in materialDropdown, and the Material overload
	/// stores only material. Neither clears the other.
	/// </summary>
	public OverlayObject SetMaterial(OverlayMaterial material)
	{
		materialDropdown = material;
		return this;
	}

	public OverlayObject SetMaterial(Material material)
	{
		this.material = material;
		return this;
	}

	public OverlayObject SetColor(Color color)
	{
		this.color = color;
		return this;
	}

	public OverlayObject SetAudio(AudioClip audio)
	{
		this.audio = audio;
		return this;
	}

	public OverlayObject SetVolume(float volume)
	{
		this.volume = volume;
		return this;
	}

	public OverlayObject SetMute(bool mute)
	{
		this.mute = mute;
		return this;
	}

	public OverlayObject SetFade(Vector2 fade)
	{
		this.fade = fade;
		return this;
	}

	/// <summary>
	/// Same as SetFade(Vector2), with fade-in in x and fade-out in y.
	/// </summary>
	public OverlayObject SetFade(float fadeIn, float fadeOut)
	{
		fade = new Vector2(fadeIn, fadeOut);
		return this;
	}

	public OverlayObject SetCallback(OverlayCallbackDrawer callback)
	{
		overlayCallback = callback;
		return this;
	}
}
