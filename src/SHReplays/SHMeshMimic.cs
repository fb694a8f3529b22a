/*
 * Groups mesh renderers that share a mesh and the same ordered list of material IDs into one
 * mimic. Init also keeps the first source's lightmap and shadow settings, but IsEqual does not
 * compare them, so later sources that differ only there reuse those settings.
 */
using UnityEngine;
using UnityEngine.Rendering;

namespace SHReplays
{

public class SHMeshMimic : SHMimic
{

public Mesh Mesh { get; private set; }
public int[] Materials { get; private set; }
public ShadowCastingMode ShadowCastingMode { get; private set; }

public bool Lightmapped { get; private set; }
public int LightmapIndex { get; private set; }
public Vector4 LightmapScaleOffset { get; private set; }

public override SHMimicObject CreateMimicObject()
{
	return new SHMeshMimicObject();
}

public override bool IsEqual(LanridorThis lanridorThis)
{
    // Material IDs are compared by position: the same materials in another order give a different
    // mimic.
    if (Mesh == lanridorThis.Mesh && Materials.Length == lanridorThis.RendererWrapper.materials.Length)
    {
        for (int i = 0; i < Materials.Length; i++)
        {
            if (Materials[i] != lanridorThis.RendererWrapper.materials[i].MaterialDefinition.ID)
            {
                return false;
            }
        }
        return true;
    }
    return false;
}

public override void Init(int id, LanridorThis lanridorThis)
{
    base.Init(id, lanridorThis);
    Mesh = lanridorThis.Mesh;
    Materials = new int[lanridorThis.RendererWrapper.materials.Length];
    for (int i = 0; i < Materials.Length; i++)
    {
        Materials[i] = lanridorThis.RendererWrapper.materials[i].MaterialDefinition.ID;
    }
    // When the source is not lightmapped, LightmapIndex and LightmapScaleOffset keep their default
    // values.
    if (lanridorThis.Lightmapped)
    {
        Lightmapped = true;
        LightmapIndex = lanridorThis.RendererWrapper.Renderer.lightmapIndex;
        LightmapScaleOffset = lanridorThis.RendererWrapper.Renderer.lightmapScaleOffset;
    }
    ShadowCastingMode = lanridorThis.RendererWrapper.shadowCastingMode;
}

}

}
