// Stand-in for UnityEngine.Video: VideoPlayer shows and plays nothing, but its clock runs in real time while it plays
// (the engine calls its Update), wraps (looping) or stops at the clip's end and raises loopPointReached; VideoClip, enums.
using System.Collections.Generic;

namespace UnityEngine.Video
{
    public class VideoPlayer : MonoBehaviour
    {
        public delegate void EventHandler(VideoPlayer source);
        public event EventHandler loopPointReached;

        readonly Dictionary<ushort, AudioSource> targetAudio = new Dictionary<ushort, AudioSource>();

        public VideoSource source { get; set; }
        public VideoClip clip { get; set; }
        public VideoRenderMode renderMode { get; set; }
        public RenderTexture targetTexture { get; set; }
        public Camera targetCamera { get; set; }
        public VideoAudioOutputMode audioOutputMode { get; set; }
        public VideoAspectRatio aspectRatio { get; set; }
        public bool isLooping { get; set; }
        public bool isPlaying { get; private set; }
        public double time { get; set; }

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; time = 0; }
        public void SetTargetAudioSource(ushort trackIndex, AudioSource source) { targetAudio[trackIndex] = source; }

        void Update()
        {
            if (!isPlaying) return;
            time += Time.unscaledDeltaTime;
            double length = clip != null ? clip.length : 0;
            if (length <= 0 || time < length) return;
            if (isLooping) time %= length;
            else Stop();
            loopPointReached?.Invoke(this);
        }
    }

    public sealed class VideoClip : Object
    {
        VideoClip() { }
        // A clip of the given length in seconds (the host or a test makes one; a missing asset loads blank, of length 0).
        public VideoClip(double length) { this.length = length; }
        public double length { get; private set; }
    }

    public enum VideoSource { VideoClip, Url }
    public enum VideoRenderMode { CameraFarPlane, CameraNearPlane, RenderTexture, MaterialOverride, APIOnly }
    public enum VideoAudioOutputMode { None, AudioSource, Direct, APIOnly }
    public enum VideoAspectRatio { NoScaling, FitVertically, FitHorizontally, FitInside, FitOutside, Stretch }
}
