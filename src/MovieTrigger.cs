/*
 * Plays the MoviePlayer on the first Player-tagged entry. Each frame it then fades the material's
 * tint alpha and the AudioSource volume by playback progress, and destroys the GameObject once
 * progress passes 1.
 */
using System;
using UnityEngine;

[AddComponentMenu("SUPERHOT/Other/Movie Trigger")]
[RequireComponent(typeof(BoxCollider))]
[RequireComponent(typeof(MoviePlayer))]
[RequireComponent(typeof(AudioSource))]
public class MovieTrigger : MonoBehaviour
{
	public Material material;

	[Range(0f, 1f)]
	public float movieFadeIn = 0.1f;

	[Range(0f, 1f)]
	public float movieFadeOut = 0.9f;

	[Range(0f, 1f)]
	public float movieTransparency = 0.6f;

	private MoviePlayer moviePlayer;

	private AudioSource audioSource;

	private bool activated;

	private void Awake()
	{
		moviePlayer = GetComponent<MoviePlayer>();
		audioSource = GetComponent<AudioSource>();
		// The material is created or copied per instance, so tint changes never touch a shared
		// asset. A created one starts fully transparent until playback begins.
		if (material == null)
		{
			material = new Material(Shader.Find("Particles/Additive"));
			material.SetColor("_TintColor", new Color(1f, 1f, 1f, 0f));
		}
		else
		{
			material = new Material(material);
		}
		moviePlayer.material = material;
		GetComponent<Collider>().isTrigger = true;
	}

	private void Update()
	{
		if (!activated)
		{
			return;
		}
		// Progress is videoTime divided by lengthSeconds. With fadeIn 0.1 and transparency 0.6,
		// progress 0.05 gives alpha 0.6 * 0.05 / 0.1 = 0.3 and volume 0.5. Between fadeIn and
		// fadeOut, both keep their last values.
		float progress = moviePlayer.videoTime / moviePlayer.lengthSeconds;
		if (progress < movieFadeIn)
		{
			material.SetColor("_TintColor", new Color(1f, 1f, 1f, movieTransparency * progress / movieFadeIn));
			audioSource.volume = progress / movieFadeIn;
		}
		else if (progress > movieFadeOut)
		{
			material.SetColor("_TintColor", new Color(1f, 1f, 1f, movieTransparency * (1f - progress) / (1f - movieFadeOut)));
			audioSource.volume = (1f - progress) / (1f - movieFadeOut);
		}
		if (progress > 1f)
		{
			material.SetColor("_TintColor", new Color(1f, 1f, 1f, 0f));
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}

	private void OnTriggerEnter(Collider col)
	{
		if (!activated && col.CompareTag("Player"))
		{
			moviePlayer.play = true;
			activated = true;
		}
	}
}
