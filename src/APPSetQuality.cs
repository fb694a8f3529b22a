using Assets.Scripts;

public class APPSetQuality : APPMultipleOptionSelector
{
	public APPSetQuality()
	{
		base.description = "Video Quality:";
		// Options follow AvailableQualityLevels order. The selected index comes from
		// QualityLevel.Index.
		foreach (SHQualitySettings.QualityLevel qualityLevel in SHGame.Instance.QualitySettings.AvailableQualityLevels)
		{
			base.options.Add(qualityLevel.Name);
		}
		base.selected = SHGame.Instance.QualityLevel.Index;
		InitializeMultipleSelector();
	}

	public override void OptionSelectedCallback(int option)
	{
		// The chosen index is turned back into a level through GetQualityLevel and applied by its
		// ID, then kept in the settings as the graphics page keeps it.
		SHGame.Instance.QualitySettings.SetQualityLevel(SHGame.Instance.QualitySettings.GetQualityLevel(option).ID);
		Settings.Instance.SavedQualitySettings = SHGame.Instance.QualityLevel.ID;
		Settings.Instance.QualitySettings = SHQuality.GetQuality();
		Settings.Instance.SaveSettigs();
	}
}
