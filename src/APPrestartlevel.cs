/*
 * Relaunches the current level fast, restoring hideUI from cached photo mode, clearing text and
 * camera effects, and fading audio in.
 */
using Utilities.CameraEffects;

public class APPrestartlevel : APPlaunchlevel
{
	public APPrestartlevel () : base(LevelSetup.CurrentLevelInfo, "")
	{
        MainDebug.hideUI = BralarixPlayer.Current.cachedphotoMode;
        TextManager.THIS.Clear();
        CameraEffectsManager.Instance.ResetAll();
        SetFast();
		AudioManager.Instance.AudioFadeInSubmasterChannel();
    }
}
