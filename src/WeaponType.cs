// The gun kinds an enemy's weapon socket holds.
public enum WeaponType
{
    None,
    Pistol,
    Machinegun,
    Shotgun
}
