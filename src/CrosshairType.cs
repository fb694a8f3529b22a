/// <summary>
/// The crosshair shapes Crosshair2D switches between, one per kind of thing the player holds or
/// aims at.
/// </summary>
public enum CrosshairType
{
    Gun,
    Katana,
    Takedown,
    Hand,
    None
}
