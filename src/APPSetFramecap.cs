/*
 * Offers a choice of frame rate limit. Each option index maps to the matching entry in the limits
 * list, where 0 sits beside "Unlimited". Picking an option writes that limit to the configuration
 * and saves it.
 */
using System.Collections.Generic;

public class APPSetFramecap : APPMultipleOptionSelector
{
	private List<int> limits;

	public APPSetFramecap()
	{
		List<int> l = new List<int> { 30, 60, 144, 0 };
		limits = l;
		base.description = "Frame rate limiter:";
		base.options.Add("30fps");
		base.options.Add("60fps");
		base.options.Add("144fps");
		base.options.Add("Unlimited");
		if (limits.Contains(ConfigurationManager.Instance.Config.fps_limit))
		{
			base.selected = limits.IndexOf(ConfigurationManager.Instance.Config.fps_limit);
		}
		else
		{
			// A saved limit that is not a preset is added as a fifth option and limit, so index 4
			// selects it. For example, a stored 75 shows as "75fps".
			base.options.Add(ConfigurationManager.Instance.Config.fps_limit + "fps");
			limits.Add(ConfigurationManager.Instance.Config.fps_limit);
			base.selected = 4;
		}
		InitializeMultipleSelector();
	}

	public override void OptionSelectedCallback(int option)
	{
		ConfigurationManager.Instance.Config.fps_limit = limits[option];
		ConfigurationManager.Instance.Save();
	}
}
