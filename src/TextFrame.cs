/// <summary>
/// One recorded screen: display characters and their matching color characters.
/// </summary>
public class TextFrame
{
    public string display;
    public string color;
}
