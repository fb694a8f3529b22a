/*
 * On start, loads a texture and a material from Resources into fields; Update only calls the base
 * implementation.
 */
using UnityEngine;

public class OverlayCallback_BlitScreen : OverlayCallback {

	Texture tex;
	Material mat;
	public override void Update ()
	{
		base.Update ();
	}

	void OnGUI()
	{
	}

    public override void OnStart ()
	{
        tex = Resources.Load("Materials/Textures/A Gray Day_left") as Texture;
        mat = Resources.Load ("Materials/testDecal") as Material;
    }
	

}
