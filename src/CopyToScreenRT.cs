/*
 * For a deferred-lighting camera, remembers the render target that is active before rendering and
 * copies the finished image into it when the formats match, while always passing the image on to
 * the destination.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CopyToScreenRT : MonoBehaviour {

	private RenderTexture activeRT;

	private void OnPreRender() {
		if(GetComponent<Camera>().actualRenderingPath == RenderingPath.DeferredLighting) {
			activeRT = RenderTexture.active;
		} else {
			activeRT = null;
		}
	}

	private void OnRenderImage(RenderTexture src, RenderTexture dest) {
		if(GetComponent<Camera>().actualRenderingPath == RenderingPath.DeferredLighting
				&& activeRT != null) {
			if(src.format == activeRT.format) {
				Graphics.Blit(src, activeRT);
			} else {
				Debug.LogWarning("Cant resolve texture, because of different formats!");
			}
		}
		Graphics.Blit(src, dest);
	}

}
