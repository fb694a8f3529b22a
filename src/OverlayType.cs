/// <summary>
/// What an OverlayObject shows.
/// </summary>
public enum OverlayType
{
    Text,
    TextMeshPro,
    Image,
    Movie
}
