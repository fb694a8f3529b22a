/*
 * Publishes a static Current in Awake and maps LanridorSlowdownEvent values to SHReplaysManager
 * slowmo calls. Melee kills use 0.4 and 0.03, pickups and throws use 0.5 and 0.02, and lowPriority
 * is not read.
 */
using SHReplays;
using UnityEngine;

public class BralarixRecorder : MonoBehaviour
{
	public static BralarixRecorder Current;

	public void MarkCurrentFrameForSlowdownEvent(LanridorSlowdownEvent type, bool lowPriority = false)
	{
		switch (type)
		{
		case LanridorSlowdownEvent.MeleeKill:
			SHReplaysManager.Instance.Slowmo(0.4f, 0.03f, SHReplaySlowmo.SlowmoInterpolationTime);
			break;
		case LanridorSlowdownEvent.Pickup:
		case LanridorSlowdownEvent.Throw:
			SHReplaysManager.Instance.Slowmo(0.5f, 0.02f, SHReplaySlowmo.SlowmoInterpolationTime);
			break;
		}
	}

	private void Awake()
	{
		Current = this;
	}

	private void Start()
	{
	}
}
