/*
 * Shows text once when the player walks in, unless a gameplay challenge is running, then destroys
 * itself.
 */
using System;
using UnityEngine;

public class SimpleTextTrigger : MonoBehaviour
{
	public float delay = 0.5f;

	public string Text;

	public bool UseLocalizedText;

	public bool silent;

	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{

	}

	void OnTriggerEnter(Collider col)
	{
		if (col.gameObject.tag == "Player" && isActiveAndEnabled && GameplayModifiers.CurrentChallenge==null) {
			// Each '|' in the text starts a separate entry. With UseLocalizedText set, the string
			// goes through T() before it is split.
			TextManager.DisplayQuick ((UseLocalizedText ? Text.T () : Text).Split ('|'), silent, delay);

			Destroy(gameObject);
		}
	}
}
