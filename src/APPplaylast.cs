public class APPplaylast : APPlaunchlevel {

	public APPplaylast() : base(null, "") {
		// The level comes from the save and replaces the null passed to the base. The as cast
		// yields null when the stored value isn't a LevelInfo.
		level = SaveManager.Instance.GetValue("lastPlayedLevel") as LevelInfo;
	}

	
}
