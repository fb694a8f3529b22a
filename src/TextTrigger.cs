/*
 * Makes its box collider a trigger. On the player's first entry, it scales the words' display
 * durations, passes them to TextManager, and destroys itself.
 */
using UnityEngine;

[AddComponentMenu("SUPERHOT/Other/Text Trigger")]
[RequireComponent(typeof(BoxCollider))]
public class TextTrigger : MonoBehaviour
{
	public OverlayWord[] words;
	public float generalDurationScale = 1f;

	void Awake()
	{
		GetComponent<Collider>().isTrigger = true;
	}

	void OnTriggerEnter(Collider col)
	{
		if (col.gameObject.tag != "Player")
			return;

		// The scale multiplies each word's durationScale in place. Because the object is destroyed
		// right afterward, this scaling happens only once.
		ScaleDurations(generalDurationScale);

		TextManager.Display(words, null);

		Destroy(gameObject);
	}

	void ScaleDurations(float scale)
	{
		for (var i = 0; i < words.Length; i++)
		{
			words[i].durationScale *= scale;
		}
	}
}
