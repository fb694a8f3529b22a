// Fonts for big figlet text; each is read from Resources/Figlets/<name>.
public enum FigletFontType
{
    Banner3,
    Alphabet
}
