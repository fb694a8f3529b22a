/*
 * Shows a blank 1920x1080 point-filtered texture, flipped vertically by the -1 scale, and blinks
 * the material colour between black and green.
 */
using UnityEngine;

public class ManualVideo : MonoBehaviour {

	public Texture2D	tex;
	private int ticks = 5;
	Renderer renderer;
	// Use this for initialization
	void Start () {
		tex = new Texture2D( 1920, 1080, TextureFormat.BGRA32, false);
		tex.filterMode = FilterMode.Point;
		tex.Apply();

		renderer = GetComponent<Renderer>();
		renderer.material.color = Color.black;
		renderer.material.mainTexture = tex;
		renderer.material.mainTextureScale = new Vector2( 1.0f, -1.0f );

	}
	
	// Update is called once per frame
	void Update () 
	{
		// ticks starts at 5. The first frame sets black and counts down through 4 to 0. At 0 the
		// colour turns green and ticks resets to 10, so green and black each last 5 frames of a
		// 10-frame cycle.
		if ( ticks == 0 )
		{
			renderer.material.color = Color.green;
			ticks = 10;

		}
		if ( ticks == 5 )
		{
			renderer.material.color = Color.black;
		}
		ticks--;
	}
}
