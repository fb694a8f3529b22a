/// <summary>
/// What the empty hand's probe along the crosshair ray found.
/// </summary>
public enum ObjectInFrontOfPlayerType
{
    None,
    Null,
    Enemy,
    Pickup,
    Button,
    Breakable,
    InteractiveObject
}
