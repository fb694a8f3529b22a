// What the empty hand's probe along the crosshair ray found.
public enum ObjectInFrontOfPlayerType
{
    Null,
    None,
    Enemy,
    Pickup,
    Button,
    Breakable,
    InteractiveObject
}
