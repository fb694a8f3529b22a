/*
 * Opening tower-top stage: after load it teleports the player, aims the view, fades in and shows
 * two localized prompts three seconds apart. It then makes TowerServer enterable and holds a phase
 * until the server is entered.
 */
using UnityEngine;


public class TowerTopFlowControlVariant0 : LevelTimeline
{
	public GameObject TeleportTarget0;
	public GameObject LookAtLevel0;
	public HotswitchableObject TowerServer;

	private void Start()
	{
		Init();
		WaitForLevelLoad();
		TeleportPlayer(TeleportTarget0);
		MakePlayerLookAt(LookAtLevel0);
		StandardFadeIn(1f);
		DisplayText(LocalizationAccessHelperExtensions.T("TowerTopFlowControlVariant0.01.MOVE_FORWARD"), 0.4f);
		Wait(3f);
		DisplayText(LocalizationAccessHelperExtensions.T("TowerTopFlowControlVariant0.02.TAKE_OVER_THE_MAINFRAME"), 0.4f);
		ExecuteFunction(() => TowerServer.Enterable = true);
		NewPhase().EndCondition(() => TowerServer.Entered);
		Wait(1000f);
	}
}
