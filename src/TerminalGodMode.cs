/*
 * Queues the localized ACTIVATE_GODMODE_INPUT text as a subtitle through ShowInstruction; Start
 * and Update do nothing.
 */
using UnityEngine;

public class TerminalGodMode : MonoBehaviour
{
	public GameObject godModePrefab;

	private int shownInstructions;

	private bool subtitleCleared;

	public int playcount = 5;


	private int counter = 5;

	private float delay = 3f;

	private void Start()
	{
	}

	private void Update()
	{
	}

	private void ShowInstruction()
	{
		TextManager.AddSubtitleToQueue(LocalizationManager.Instance.GetLocalized("ACTIVATE_GODMODE_INPUT"));
	}
}
