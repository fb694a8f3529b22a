/// <summary>
/// Fonts for big figlet text; each is read from Resources/Figlets/&lt;name&gt;.
/// </summary>
public enum FigletFontType
{
    Banner3,
    Alphabet
}
