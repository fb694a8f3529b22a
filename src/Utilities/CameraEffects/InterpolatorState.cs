namespace Utilities.CameraEffects
{
    /// <summary>
    /// Whether a camera effect is running.
    /// </summary>
    public enum InterpolatorState
    {
        Stopped,
        Playing
    }
}
