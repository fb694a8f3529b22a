namespace Utilities.CameraEffects
{
    /// <summary>
    /// Which way a camera effect runs: from its start to its end, or back.
    /// </summary>
    public enum PlayMode
    {
        Normal,
        Reversed
    }
}
