// Stand-in for the MoviePlayer asset (MoviePlayerBase/MoviePlayer): plays a movie asset to the screen or a material.
// It decodes and draws nothing; videoTime advances by real time while play is set, up to lengthSeconds.
using UnityEngine;

public class MoviePlayerBase : MonoBehaviour
{
    public enum ScreenMode { Normal, Stretch, Crop, Fill, StretchToFill, CustomRect }

    public bool play;
    public bool drawToScreen;
    public ScreenMode screenMode;
    public Rect customScreenRect;
    public Material material;
    public float videoTime;
    public float lengthSeconds = 1f;

    public void Load(TextAsset movie, AudioClip audio)
    {
        videoTime = 0f;
    }

    void Update()
    {
        if (play) videoTime = Mathf.Min(videoTime + Time.unscaledDeltaTime, lengthSeconds);
    }
}

public class MoviePlayer : MoviePlayerBase
{
}
