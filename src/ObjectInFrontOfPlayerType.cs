/// <summary>
/// What the empty hand's probe along the crosshair ray found. None is 0: TakedownWeapon's pickup passes compare against 0.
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
