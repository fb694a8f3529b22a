using System;
using UnityEngine;

/// <summary>
/// One big word for TextManager: its text (';' splits it into lines), how long it stays, its font,
/// size, colour and the sound played when it appears. The setters return the word, so calls chain.
/// </summary>
[Serializable]
public class OverlayWord
{
    public const float DefaultDuration = 0.4f;

    public string text;
    public float duration = -1f;
    public float durationScale = 1f;
    public TextOverlayAnimationTypes animationType;
    public TextOverlayFonts font;
    public AudioClip audio;
    public float sizeScale = 1f;
    public Color color = Color.white;
    public bool blackFading = true;

    public OverlayWord(string text, float duration = -1f, AudioClip audio = null)
    {
        this.text = text;
        this.duration = duration;
        this.audio = audio;
    }

    // Seconds on screen: the set duration (DefaultDuration when none is set) times durationScale.
    public float Duration { get { return (duration < 0f ? DefaultDuration : duration) * durationScale; } }

    public OverlayWord SetAnimationType(TextOverlayAnimationTypes type, float duration = -1f)
    {
        animationType = type;
        if (duration >= 0f) this.duration = duration;
        return this;
    }

    public OverlayWord SetFont(TextOverlayFonts font) { this.font = font; return this; }
    public OverlayWord SetAudio(AudioClip audio) { this.audio = audio; return this; }
    public OverlayWord SetSizeScale(float scale) { sizeScale = scale; return this; }
    public OverlayWord SetColor(Color color) { this.color = color; return this; }
    public OverlayWord SetBlackFading(bool isActive) { blackFading = isActive; return this; }
}
