/// <summary>
/// The gun kinds an enemy's weapon socket holds.
/// </summary>
public enum WeaponType
{
    None,
    Pistol,
    Machinegun,
    Shotgun
}
