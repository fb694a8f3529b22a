namespace Utilities
{
    // Where an AnimationCurveEx is in its playback.
    public enum AnimationCurveExState
    {
        Stopped,
        Playing,
        PlayingReversed,
        Paused
    }
}
