namespace Utilities.CameraEffects
{
    // Which way a camera effect runs: from its start to its end, or back.
    public enum PlayMode
    {
        Normal,
        Reversed
    }
}
