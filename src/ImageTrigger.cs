/*
 * Once a Player-tagged collider enters, OnGUI draws the texture over the screen until the timer
 * passes lifetime, and then the GameObject is destroyed. Awake switches the required BoxCollider
 * to trigger mode so that OnTriggerEnter fires.
 */
using System;
using UnityEngine;

[AddComponentMenu("SUPERHOT/Other/Image Trigger")]
[RequireComponent(typeof(BoxCollider))]
public class ImageTrigger : MonoBehaviour
{
	public float lifetime = 0.5f;

	public bool unscaledDelta = true;

	public Texture2D texture;

	public Material material;

	public ImageScreenMode screenMode;

	private bool activated;

	private float timer;

	private void Awake()
	{
		GetComponent<Collider>().isTrigger = true;
	}

	private void Update()
	{
		if (activated)
		{
			if (unscaledDelta)
			{
				timer += Time.unscaledDeltaTime;
			}
			else
			{
				timer += Time.deltaTime;
			}
			if (timer > lifetime)
			{
				UnityEngine.Object.Destroy(base.gameObject);
			}
		}
	}

	private void OnTriggerEnter(Collider col)
	{
		if (!activated && col.CompareTag("Player"))
		{
			activated = true;
		}
	}

	private void OnGUI()
	{
		if (activated)
		{
			DrawImage();
		}
	}

	private void DrawImage()
	{
		Rect rect = new Rect(0f, 0f, Screen.width, Screen.height);
		// Both aspect ratios are width divided by height. A 2:1 texture gives textureAspect 2, and a 16:9
		// screen gives screenAspect of about 1.78.
		float textureAspect = (float)texture.width / (float)texture.height;
		float screenAspect = (float)Screen.width / (float)Screen.height;
		switch (screenMode)
		{
		case ImageScreenMode.Crop:
			// Crop fits the whole texture inside the screen. On a 1920x1080 screen (1.78) with a
			// 2:1 texture, 1.78 < 2, so the height becomes round(1920 / 2) = 960, leaving bars
			// above and below.
			if (screenAspect < textureAspect)
			{
				rect.height = Mathf.Round(rect.width / textureAspect);
				break;
			}
			rect.width = Mathf.Round(rect.height * textureAspect);
			break;
		case ImageScreenMode.Fill:
			// Fill covers the screen instead. With the same screen and texture, the width becomes
			// round(1080 * 2) = 2160, which overflows, and centring gives x = -120.
			if (screenAspect < textureAspect)
			{
				rect.width = Mathf.Round((float)Screen.height * textureAspect);
			}
			else
			{
				rect.height = Mathf.Round((float)Screen.width / textureAspect);
			}
			break;
		case ImageScreenMode.Stretch:
			break;
		}
		// The rect is centred on the screen; Stretch keeps the full-screen rect, so both offsets
		// come out as zero.
		rect.x = Mathf.Round(((float)Screen.width - rect.width) / 2f);
		rect.y = Mathf.Round(((float)Screen.height - rect.height) / 2f);
		Event current = Event.current;
		// OnGUI runs for several event types each frame, and drawing only on Repaint (or outside
		// an event) draws the texture once.
		if (current == null || current.type == EventType.Repaint)
		{
			Graphics.DrawTexture(rect, texture, material);
		}
	}
}
