/*
 * Fades a TrailRenderer's tint alpha linearly over fadeTime seconds of scaled time, then destroys
 * the renderer and disables itself. Without a TrailRenderer, the component removes itself.
 */
using UnityEngine;

public class TrailFade : MonoBehaviour
{
	public float fadeTime = 0.2f;

	private TrailRenderer trailRenderer;

	private float spawnTime;

	private Color initialColor;

	private void Awake()
	{
		trailRenderer = gameObject.GetComponent<TrailRenderer>();
		if (trailRenderer == null)
		{
			Debug.Log("Nothing to do here");
			UnityEngine.Object.Destroy(this);
		}
		else
		{
			initialColor = trailRenderer.material.GetColor("_TintColor");
		}
		spawnTime = Time.time;
	}

	private void Update()
	{
		if (trailRenderer != null)
		{
			// At 0.1 s with fadeTime 0.2, alpha is 1 - 0.1 / 0.2 = 0.5. The starting alpha of
			// initialColor is not used.
			trailRenderer.material.SetColor("_TintColor", new Color(initialColor.r, initialColor.g, initialColor.b, 1f - (Time.time - spawnTime) / fadeTime));
			if (Time.time - spawnTime > fadeTime)
			{
				UnityEngine.Object.Destroy(trailRenderer);
				base.enabled = false;
			}
		}
	}
}
