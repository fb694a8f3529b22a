/// <summary>
/// The weapon BriraroAiIniter hands an enemy, or the pool it draws one from at random.
/// </summary>
public enum WeaponSelector
{
    Civilian,
    Pistol,
    Shotgun,
    MachineGun,
    Melee,
    MeleeWeapon,
    Katana,
    RandomAny,
    RandomAnyAttacker,
    RandomAnyAttackerButMoreMelee,
    RandomGun
}
