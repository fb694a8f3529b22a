/// <summary>
/// The guns EnemyGunLookup can hand to a wielder.
/// </summary>
public enum EnemyGunType
{
    Pistol,
    Shotgun,
    MachineGun
}
