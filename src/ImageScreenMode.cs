/// <summary>
/// How an overlay image is fitted to the screen.
/// </summary>
public enum ImageScreenMode
{
    Crop,
    Fill,
    Stretch,
    CustomRect
}
