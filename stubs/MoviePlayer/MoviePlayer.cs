// Stand-in for the MoviePlayer asset (MoviePlayerBase, MoviePlayer): decodes no frames, so a loaded movie is 0 s long;
// while play is set, videoTime runs on with game time. Draws nothing.
using UnityEngine;

public class MoviePlayerBase : MonoBehaviour
{
    public enum ScreenMode { Stretch, StretchToFill, Normal, Crop, Fill, CustomRect }

    public TextAsset source;
    public AudioClip audioSource;
    public Material material;
    public bool drawToScreen;
    public ScreenMode screenMode;
    public Rect customScreenRect;
    public bool play;
    public float videoTime;
    public float lengthSeconds;

    void Update()
    {
        if (play) videoTime += Time.deltaTime;
    }
}

public class MoviePlayer : MoviePlayerBase
{
    public void Load(TextAsset source, AudioClip audio)
    {
        this.source = source;
        audioSource = audio;
        videoTime = 0f;
        lengthSeconds = 0f;
    }
}
