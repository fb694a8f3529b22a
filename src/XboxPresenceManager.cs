using UnityEngine;
#if UNITY_XBOXONE
using GalaxyCSharp;
#endif

public class XboxPresenceManager
{
	public enum PresenceEnum
	{
		None,
		Menu,
		ChallengeMode,
		EndlessMode,
		StoryMode,
		TreeDude
	}

	private PresenceEnum currentPresence;


	public void Init()
	{
		currentPresence = PresenceEnum.None;
	}

	public void SetPresence(PresenceEnum richpresence)
	{
		if (currentPresence != richpresence)
		{
			currentPresence = richpresence;
		}
	}




	private void OnPresenceSet(bool setOk, int resultCode)
	{
		if (Debug.isDebugBuild)
		{
			Debug.Log("Presence: [" + (setOk ? "Ok" : "Failed") + "] resultCode: [" + resultCode + "]");
		}
	}
}
