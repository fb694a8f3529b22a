using UnityEngine;
using UnityEngine.Video;

/// <summary>
/// The console video-playback sample that AttractScenePlayVideo and XboxMovieTextureBlit hold: it
/// plays its clip through the VideoPlayer on its object, looping, from the start of the scene.
/// </summary>
public class ExampleVideoPlaybackWrapper : MonoBehaviour
{
    void Start()
    {
        VideoPlayer player = GetComponent<VideoPlayer>();
        player.isLooping = true;
        player.Play();
    }
}
