/// <summary>
/// The overlay fonts; the value indexes TextManager.fonts and OverlayQueue.fonts.
/// </summary>
public enum TextOverlayFonts
{
    RobotoBlack,
    RobotoBold,
    RobotoLight,
    RobotoMedium,
    RobotoRegular,
    RobotoThin
}
