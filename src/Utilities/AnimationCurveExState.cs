namespace Utilities
{
    /// <summary>
    /// Where an AnimationCurveEx is in its playback.
    /// </summary>
    public enum AnimationCurveExState
    {
        Stopped,
        Playing,
        PlayingReversed,
        Paused
    }
}
