// How an overlay image is fitted to the screen.
public enum ImageScreenMode
{
    Crop,
    Fill,
    Stretch,
    CustomRect
}
