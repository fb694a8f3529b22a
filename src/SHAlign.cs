/// <summary>
/// Horizontal alignment of a chat window's text.
/// </summary>
public enum SHAlign
{
    Left,
    Center,
    Right
}
