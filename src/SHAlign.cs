// Horizontal alignment of a chat window's text.
public enum SHAlign
{
    Left,
    Center,
    Right
}
