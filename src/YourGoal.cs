/*
 * On Start plays the BlackMenuIn camera effect and queues an APPthisisyourgoal view.
 */
using Utilities.CameraEffects;

public class YourGoal : ConsoleScriptBase
{
	private void Start()
	{
		CameraEffectsManager.Instance["BlackMenuIn"].Play();
		SHGUI.current.AddViewToQueue(new APPthisisyourgoal());
	}

	private void Update()
	{
	}
}
