/*
 * Shows one of three crosshair objects to match the hotswitch state. Awake publishes this
 * component as the static Instance. The State setter ignores a repeated value. Otherwise it hides
 * every assigned crosshair and activates the one for the new state, and None leaves all three
 * hidden.
 */
using UnityEngine;

public class HotswitchCrosshair : MonoBehaviour
{
	public enum HotswitchState
	{
		None,
		Cooldown,
		Ready,
		Active
	}

	public GameObject CooldownCrosshair;

	public GameObject ReadyCrosshair;

	public GameObject ActiveCrosshair;

	public static HotswitchCrosshair Instance;

	private HotswitchState state;

	public void Awake()
	{
		Instance = this;
	}

	public HotswitchState State
	{
		get
		{
			return state;
		}
		set
		{
			if (state == value)
			{
				return;
			}
			state = value;
			if (CooldownCrosshair != null)
			{
				CooldownCrosshair.SetActive(false);
			}
			if (ReadyCrosshair != null)
			{
				ReadyCrosshair.SetActive(false);
			}
			if (ActiveCrosshair != null)
			{
				ActiveCrosshair.SetActive(false);
			}
			switch (state)
			{
			case HotswitchState.Cooldown:
				// Unlike the hiding step above, these calls have no null check, so the crosshair
				// for any state that is set must be assigned.
				CooldownCrosshair.SetActive(true);
				break;
			case HotswitchState.Ready:
				ReadyCrosshair.SetActive(true);
				break;
			case HotswitchState.Active:
				ActiveCrosshair.SetActive(true);
				break;
			}
		}
	}
}
