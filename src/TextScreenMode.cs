/// <summary>
/// Stretch fits each line of an overlay text to the screen; Normal shows it at its own size.
/// </summary>
public enum TextScreenMode
{
    Stretch,
    Normal
}
