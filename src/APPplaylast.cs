public class APPplaylast : APPlaunchlevel {

	public APPplaylast() : base(null, "") {
		// The level comes from the save and replaces the null passed to the base: a LevelInfo while
		// the program runs, its ID once the save has been written and read back.
		object saved = SaveManager.Instance.GetValue("lastPlayedLevel");
		LevelSetup.PrepereLevels();
		level = saved as LevelInfo ?? (saved is int ? LevelSetup.GetLevelInfoByID((int)saved) : null);
		// Nothing played yet: the intermission plays and the view closes, back to the menu.
		if (level == null) SetMock();
	}

	
}
