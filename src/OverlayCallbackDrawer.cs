/// <summary>
/// Whether an overlay item gets an OverlayCallback component for its duration.
/// </summary>
public enum OverlayCallbackDrawer
{
    None,
    OverlayCallback
}
