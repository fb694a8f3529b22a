/*
 * Replays a mesh renderer: it records transform, visibility and one timeline per recordable
 * material property, and rebuilds the renderer from the parent mimic's mesh, material IDs,
 * lightmap and shadow settings.
 */
using UnityEngine;

namespace SHReplays
{

public class SHMeshMimicObject : SHMimicObject
{

protected override void InitTimelines(LanridorThis lanridorThis)
{
    Timelines.Add(new SHTimeline(SHTransformKeyFrame.CreateKeyFrame));
    Timelines.Add(new SHTimeline(SHRendererVisibilityKeyFrame.CreateKeyFrame));
    InitTimelinesForMaterialProperties(lanridorThis);
}

/// <summary>
/// The renderer is disabled because a hidden object stops applying keyframes in UpdateMimicObject
/// and would otherwise stay drawn in its last pose.
/// </summary>
public override void Hide()
{
    base.Hide();
    MimicComponent.RendererWrapper.enabled = false;
}

public override void Show()
{
    base.Show();
    MimicComponent.RendererWrapper.enabled = true;
}

protected override void PrepareMimicObjectInternal(SHMimic parent)
{
    SHMeshMimic meshMimic = parent as SHMeshMimic;

    MimicComponent.MeshFilter = MimicObject.AddComponent<MeshFilter>();
    MimicComponent.MeshFilter.sharedMesh = meshMimic.Mesh;
    MimicComponent.Renderer = MimicObject.AddComponent<MeshRenderer>();

    Material[] materials = new Material[meshMimic.Materials.Length];
    for (int i = 0; i < materials.Length; i++)
    {
        // Each stored ID indexes MaterialDefinitions.Instance.Definitions to recover the shared
        // Material.
        materials[i] = MaterialDefinitions.Instance.Definitions[meshMimic.Materials[i]].Material;
    }

    MimicComponent.Renderer.sharedMaterials = materials;
    // The wrapper gets its renderer, with materials already assigned, before Init is called.
    MimicComponent.RendererWrapper = MimicObject.AddComponent<RendererWrapper>();
    MimicComponent.RendererWrapper.Renderer = MimicComponent.Renderer;
    MimicComponent.RendererWrapper.Init();

    if (meshMimic.Lightmapped)
    {
        MimicComponent.Renderer.lightmapIndex = meshMimic.LightmapIndex;
        MimicComponent.Renderer.lightmapScaleOffset = meshMimic.LightmapScaleOffset;
    }

    MimicComponent.RendererWrapper.shadowCastingMode = meshMimic.ShadowCastingMode;
}

}

}
