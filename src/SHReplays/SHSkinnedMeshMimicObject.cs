/*
 * Records and replays a skinned mesh as a visibility timeline plus material-property timelines,
 * with one bone mimic object per bone carrying that bone's transforms. Acquire, Release and
 * RecordFrame each forward to every bone in turn. Before each bone they set CurrentBoneIndex on
 * the recorded object, and reset it to -1 afterwards. Preparation builds a SkinnedMeshRenderer
 * with the stored mesh and materials, and uses the bone objects' transforms as its bones.
 */
using UnityEngine;

namespace SHReplays
{
    public class SHSkinnedMeshMimicObject : SHMimicObject
    {
        public SHMBoneMimicObject[] Bones;

        protected override void InitTimelines(LanridorThis lanridorThis)
        {
            Timelines.Add(new SHTimeline(SHRendererVisibilityKeyFrame.CreateKeyFrame));

            InitTimelinesForMaterialProperties(lanridorThis);
        }

        /// <summary>
        /// The setter pushes the flag down to every bone, so the mesh and its bones skip the same
        /// last frame.
        /// </summary>
        public override bool IgnoreRecordingLastFrame
        {
            get
            {
                return base.IgnoreRecordingLastFrame;
            }

            set
            {
                base.IgnoreRecordingLastFrame = value;

                if (Bones != null)
                {
                    for (int i = 0; i < Bones.Length; ++i)
                    {
                        Bones[i].IgnoreRecordingLastFrame = value;
                    }
                }
            }
        }

        public override void Acquire(LanridorThis lanridorThis)
        {
            base.Acquire(lanridorThis);

            // Bones are created on the first Acquire and reused later; their count comes from the
            // mimic's stored bone count.
            if (Bones == null)
            {
                SHSkinnedMeshMimic mimic = lanridorThis.Mimic as SHSkinnedMeshMimic;
                Bones = new SHMBoneMimicObject[mimic.Bones];
                for (int i = 0; i < Bones.Length; ++i)
                {
                    Bones[i] = new SHMBoneMimicObject();
                    // Bone object IDs are offset by 10000 per bone from the mesh's own object ID;
                    // object ID 7 gives bones 10007, 20007 and 30007.
                    Bones[i].Init(MimicID, MimicObjectID + ((i + 1) * 10000), null);
                }
            }

            for (int i = 0; i < Bones.Length; ++i)
            {
                // The recorded object reports this index during the bone's call; it is reset to -1
                // once the loop ends.
                lanridorThis.CurrentBoneIndex = i;
                Bones[i].Acquire(lanridorThis);
            }
            lanridorThis.CurrentBoneIndex = -1;
        }

        public override void Release(LanridorThis lanridorThis)
        {
            // Needs a prior Acquire, which creates Bones.
            base.Release(lanridorThis);

            for (int i = 0; i < Bones.Length; ++i)
            {
                lanridorThis.CurrentBoneIndex = i;
                Bones[i].Release(lanridorThis);
            }
            lanridorThis.CurrentBoneIndex = -1;
        }

        public override void RecordFrame(LanridorThis lanridorThis)
        {
            base.RecordFrame(lanridorThis);

            for (int i = 0; i < Bones.Length; ++i)
            {
                lanridorThis.CurrentBoneIndex = i;
                Bones[i].RecordFrame(lanridorThis);
            }
            lanridorThis.CurrentBoneIndex = -1;
        }

        public override void UpdateMimicObject(float time)
        {
            base.UpdateMimicObject(time);

            // While the mesh is hidden, its bones are not moved.
            if (!IsHidden)
            {
                for (int i = 0; i < Bones.Length; ++i)
                {
                    Bones[i].UpdateMimicObject(time);
                }
            }
        }

        protected override void PrepareMimicObjectInternal(SHMimic parent)
        {
            SHSkinnedMeshMimic mimic = parent as SHSkinnedMeshMimic;
            MimicComponent.SkinnedMeshRenderer = MimicObject.AddComponent<SkinnedMeshRenderer>();
            MimicComponent.SkinnedMeshRenderer.sharedMesh = mimic.Mesh;
            MimicComponent.SkinnedMeshRenderer.updateWhenOffscreen = true;

            Material[] materials = new Material[mimic.Materials.Length];
            // Each stored material ID is used directly as an index into the material definitions
            // list.
            for (int materialIndex = 0; materialIndex < materials.Length; ++materialIndex) materials[materialIndex] = MaterialDefinitions.Instance.Definitions[mimic.Materials[materialIndex]].Material;
            MimicComponent.SkinnedMeshRenderer.sharedMaterials = materials;
            MimicComponent.RendererWrapper = MimicObject.AddComponent<RendererWrapper>();
            MimicComponent.RendererWrapper.Renderer = MimicComponent.SkinnedMeshRenderer;
            MimicComponent.RendererWrapper.Init();

            // The array is sized from the mimic's bone count and filled over Bones.Length; the two
            // agree because Bones was sized from that same count.
            Transform[] bones = new Transform[mimic.Bones];
            for (int i = 0; i < Bones.Length; ++i)
            {
                // Each bone gets its own playback object with no parent mimic, and its transform
                // becomes a renderer bone.
                Bones[i].PrepareMimicObject(null);
                bones[i] = Bones[i].MimicObject.transform;
            }

            MimicComponent.SkinnedMeshRenderer.bones = bones;
            // The first bone becomes the root bone, so a mesh with zero bones would throw
            // IndexOutOfRangeException here.
            MimicComponent.SkinnedMeshRenderer.rootBone = bones[0];

            MimicComponent.RendererWrapper.shadowCastingMode = mimic.ShadowCastingMode;
        }

        public override void OnDestroy()
        {
            // Bones are torn down before the base object.
            for (int i = 0; i < Bones.Length; ++i)
            {
                Bones[i].OnDestroy();
            }

            base.OnDestroy();
        }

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
    }
}
