/*
 * Replaces the camera image with SrcTexture when one is assigned, and otherwise copies the source
 * image through unchanged. It runs in edit mode as well.
 */
using UnityEngine;

[ExecuteInEditMode]
public class BlitRenderTexture : MonoBehaviour
{
    public Texture SrcTexture;
    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        Graphics.Blit(SrcTexture ? SrcTexture : source, destination);
    }
}
