/*
 * Describes one distinct skinned-mesh look: the shared mesh, the material definition IDs, the bone
 * count and the shadow mode, all taken from the first recorded object. Another recorded object
 * reuses it only when the mesh and every material ID match. Its playback objects are
 * SHSkinnedMeshMimicObject instances.
 */
using UnityEngine;
using UnityEngine.Rendering;

namespace SHReplays
{
    public class SHSkinnedMeshMimic : SHMimic
    {
        public Mesh Mesh { get; private set; }
        public int[] Materials { get; private set; }

        public int Bones { get; private set; }

        public ShadowCastingMode ShadowCastingMode { get; private set; }

        public override SHMimicObject CreateMimicObject()
        {
            return new SHSkinnedMeshMimicObject();
        }

        /// <summary>
        /// Bone count and shadow mode are not compared, so objects that differ only in those share
        /// one mimic.
        /// </summary>
        public override bool IsEqual(LanridorThis lanridorThis)
        {
            if (Mesh == lanridorThis.SkinnedMeshRenderer.sharedMesh &&
                this.Materials.Length == lanridorThis.RendererWrapper.materials.Length)
            {
                for (int i = 0; i < Materials.Length; ++i)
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

            Mesh = lanridorThis.SkinnedMeshRenderer.sharedMesh;
            Bones = lanridorThis.SkinnedMeshRenderer.bones.Length;
            Materials = new int[lanridorThis.RendererWrapper.materials.Length];
            for (int i = 0; i < Materials.Length; ++i) Materials[i] = lanridorThis.RendererWrapper.materials[i].MaterialDefinition.ID;

            ShadowCastingMode = lanridorThis.RendererWrapper.shadowCastingMode;
        }
    }
}
