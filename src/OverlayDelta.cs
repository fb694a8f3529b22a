/// <summary>
/// The clock an overlay's duration runs on: unscaled keeps it going while Time.timeScale is slowed.
/// </summary>
public enum OverlayDelta
{
    Unscaled,
    Scaled
}
