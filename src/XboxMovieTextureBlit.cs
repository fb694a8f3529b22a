using UnityEngine;

/// <summary>
/// Holds a playback reference and material; OnRenderImage has an empty body.
/// </summary>
public class XboxMovieTextureBlit : MonoBehaviour
{

    public ExampleVideoPlaybackWrapper VideoPlayback;
    public Material Material;


    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {

    }
}
