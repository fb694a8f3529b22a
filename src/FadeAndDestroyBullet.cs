/*
 * Swaps in the fadeable bullet material, then after fadeDelay fades its alpha linearly over
 * fadeTime and destroys the object once fully faded; with the defaults, that is just after 0.6
 * seconds.
 */
using UnityEngine;

public class FadeAndDestroyBullet : MonoBehaviour {
	public float fadeDelay = 0.25f;
	public float fadeTime = 0.35f;
	public float startTime;
	
	// Use this for initialization
	void Start () {
		startTime = Time.time;
		gameObject.GetComponent<Renderer>().material = Resources.Load("Materials/BulletMaterialFadeable") as Material;
	}
	
	// Update is called once per frame
	void Update () {
		if (Time.time - startTime > fadeDelay) {
			float factor = (Time.time - startTime - fadeDelay) / fadeTime;
			gameObject.GetComponent<Renderer>().material.SetColor("_Color", new Color(1, 1, 1, 1 - factor));
			if (factor > 1) {
				Destroy(gameObject);
			}
		}
	}
}
