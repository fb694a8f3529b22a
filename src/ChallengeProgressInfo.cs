/// <summary>
/// Per-challenge progress record holding whether the ending was shown and the name of the highest
/// finished level, which defaults to a placeholder.
/// </summary>
public class ChallengeProgressInfo
{
	public bool EndingDisplayed;

	public string HighestFinishedLevelName = "nope";

	public ChallengeProgressInfo()
	{
	}

	public ChallengeProgressInfo(string highestLevel, bool endingDisplayed)
	{
		HighestFinishedLevelName = highestLevel;
		EndingDisplayed = endingDisplayed;
	}
}
