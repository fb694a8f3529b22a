/*
 * Bakes a cubemap for each entry in cameras by moving this object's camera to that entry's
 * position and rotation and rendering into its cube; the component also runs in edit mode. Before
 * rendering, every entry's hidable objects are hidden and zaslepkaHoryzontu is forced active and
 * moved to each bake point. Afterwards the hidables are shown again and zaslepkaHoryzontu gets
 * back the active state it had.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
public class CityscapeCubemapBaker : MonoBehaviour
{
    private Camera cubemapCamera;
    public GameObject zaslepkaHoryzontu;
    public CubemappingCamera[] cameras;
	
	private bool zaslepkaHoryzontuOriginalState;
	
	
	public void RenderCubemaps()
	{
	    cubemapCamera = gameObject.GetComponent<Camera>();
		
		
		foreach (CubemappingCamera camera in cameras) { if (camera != null) { camera.hideHidable(); } }
		
		if (zaslepkaHoryzontu != null) { zaslepkaHoryzontuOriginalState = zaslepkaHoryzontu.active; zaslepkaHoryzontu.SetActive(true); }
		
        
        foreach (CubemappingCamera camera in cameras)
        {
			
            if (camera != null )
            {
				// Hide hidable
				
				
				
				camera.hideHidable();
				
                cubemapCamera.transform.position = camera.transform.position;
                cubemapCamera.transform.rotation = camera.transform.rotation;
				if (zaslepkaHoryzontu != null) { zaslepkaHoryzontu.transform.position = camera.transform.position; }
                cubemapCamera.GetComponent<Camera>().RenderToCubemap(camera.cube);
				
            }
        }
		
		// Show hidable
		foreach (CubemappingCamera camera in cameras) { if (camera != null) { camera.showHidable(); } }
		
		if (zaslepkaHoryzontu != null) { zaslepkaHoryzontu.SetActive(zaslepkaHoryzontuOriginalState); }
	}
}
