/*
 * Drives the _Hover and _HoverAvailable shader floats, as 1 or 0, on one material chosen by index
 * from another object's renderer. Hover does nothing while photo mode is active; HoverAvailable
 * still applies. Both are ignored until Start has found the material.
 */
using UnityEngine;
using UnityEngine.UI;

public class Hoverer : MonoBehaviour {
	public GameObject gameObjectToHover;
	public int hoverableMaterialID;
	private Material hoverableMaterial;

    public void Hover(bool desiredState = true)
	{
        if (CameraManager.Instance.IsPhotoModeActive())
        {
            return;
        }
		float hover = 0.0f;
		if (desiredState)
			hover = 1.0f;
		
		if (hoverableMaterial)
			hoverableMaterial.SetFloat ("_Hover", hover);
	}

	public void HoverAvailable(bool desiredState = true)
	{
		float hover = 0.0f;
		if (desiredState)
			hover = 1.0f;

		if (hoverableMaterial)
			hoverableMaterial.SetFloat ("_HoverAvailable", hover);
	}

	// Use this for initialization
	void Start () {
		// Renderer.materials returns this renderer's own material instances, so the hover values
		// change only this object.
		hoverableMaterial = gameObjectToHover.GetComponent<Renderer> ().materials[hoverableMaterialID];
	}

	// Update is called once per frame
	void Update () {
	}
}
