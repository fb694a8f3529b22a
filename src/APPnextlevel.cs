/// <summary>
/// Launches the next level and resets the play count to zero.
/// </summary>
public class APPnextlevel : APPlaunchlevel {

	public APPnextlevel(string forceInterAppName = "") : base(LevelSetup.GetNextLevelInfo(), forceInterAppName) {
		LevelSetup.CurrentLevelPlayCount = 0;
	}
}
