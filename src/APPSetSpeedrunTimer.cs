/// <summary>
/// Offers four speedrun timer modes. The option index is itself the stored speedrun_timer value, so
/// it is read straight into the selection and written back and saved on each pick.
/// </summary>
public class APPSetSpeedrunTimer : APPMultipleOptionSelector
{
	public APPSetSpeedrunTimer()
	{
		base.description = "Speedrun timer:";
		base.options.Add("None");
		base.options.Add("RTime");
		base.options.Add("VTime");
		base.options.Add("Both");
		base.selected = ConfigurationManager.Instance.Config.speedrun_timer;
		InitializeMultipleSelector();
	}

	public override void OptionSelectedCallback(int option)
	{
		base.selected = (ConfigurationManager.Instance.Config.speedrun_timer = option);
		ConfigurationManager.Instance.Save();
	}
}
