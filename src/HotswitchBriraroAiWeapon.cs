/// <summary>
/// AI weapon variant whose GetWeaponAlertness always returns zero.
/// </summary>
public class HotswitchBriraroAiWeapon : PejAiWeapon
{
	public override float GetWeaponAlertness()
	{
		return 0f;
	}
}
