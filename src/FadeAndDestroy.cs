using UnityEngine;

public class FadeAndDestroy : MonoBehaviour {
	public float fadeTime = 0.1f;
	private float startTime;
	public float fadeDelay;
	
	// Use this for initialization
	void Start () {
		startTime = Time.time;
	}
	
	// Update is called once per frame
	void Update () {
		if (Time.time - startTime > fadeDelay) {
			// Factor runs 0 to 1 over fadeTime after the delay, e.g. 0.05 s into a 0.1 s fade
			// gives alpha 0.5.
			float factor = (Time.time - startTime - fadeDelay) / fadeTime;
			// Color is fixed red; only alpha changes.
			gameObject.GetComponent<Renderer>().material.SetColor("_Color", new Color(1, 0, 0, 1 - factor));
			if (factor > 1) {
				Destroy(gameObject);
			}
		}
	}
}
