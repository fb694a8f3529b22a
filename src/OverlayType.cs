// What an OverlayObject shows.
public enum OverlayType
{
    Text,
    TextMeshPro,
    Image,
    Movie
}
