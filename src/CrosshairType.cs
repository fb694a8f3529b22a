// The crosshair shapes Crosshair2D switches between.
public enum CrosshairType
{
    None,
    Gun,
    Hand,
    Katana,
    Takedown
}
