// Whether an overlay item gets an OverlayCallback component for its duration.
public enum OverlayCallbackDrawer
{
    None,
    OverlayCallback
}
