// The guns EnemyGunLookup can hand to a wielder.
public enum EnemyGunType
{
    Pistol,
    Shotgun,
    MachineGun
}
