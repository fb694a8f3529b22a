/// <summary>
/// A settings screen with one boolean toggle for LockPhysicsFramerate under translated labels; all
/// three callbacks are empty.
/// </summary>
public class APPPhysicSettings :APPSettings
{
	public APPPhysicSettings() : base("Physic Settings", "Physic")

	{
		var title = "APPPhysicsSettings.TitleLabel".T();
		var lockFramerateMessage = "APPPhysicsSettings.descriptionLabel.1".T();
		
		AddBoolValue("LockPhysicsFramerate", Settings.Instance.LockPhysicsFramerate, lockFramerateMessage, title, null, null, () => { }, () => { }, () => { });
		
		PrepereButtons();
	}
}
