/*
 * Shows the endless summary inside an animation timeline that can't be quit or skipped. An empty
 * first phase ends at once, then the second phase adds the summary and ends when it starts fading
 * out.
 */
using Utilities;
using Utilities.CameraEffects;

public class EndlessAppTest : ConsoleScriptBase
{
	// Use this for initialization
	void Start () {
		CameraEffectsManager.Instance["BlackMenuIn"].Play();

		SHGUIanimationtimeline anim = new SHGUIanimationtimeline ();
		SHGUI.current.AddViewOnTop (anim);
		anim.allowQuitting = false;
		anim.allowSkipping = false;

		anim.NewPhase ().OnStart (() => {
		}).EndInstantly ();

		APPendlesssummary sum = new APPendlesssummary ();
		anim.NewPhase ().OnStart (() => {
			anim.AddSubView (sum);
		}).EndCondition (()=>{
			return sum.fadingOut;
		});
	}
}
