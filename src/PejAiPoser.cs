/*
 * Editor-runnable pose helper that builds a parallel chain of empty bone objects copied from a rig
 * and blends the rig toward them by Weight. CollectBones pairs each found rig bone in TargetBones
 * with a new object in Bones at the same index. While Preview is on, Update restores a cached rig
 * pose and then blends toward Bones each frame. Turning Preview off writes the cached pose back.
 */
using System.Collections.Generic;
using UnityEngine;


[ExecuteInEditMode]
public class PejAiPoser : MonoBehaviour
{
    public float Weight;
    public List<Transform> Bones = new List<Transform>();
    public List<Transform> TargetBones = new List<Transform>();
    public bool Preview;
    protected bool prevPreviewValue;

    /// <summary>
    /// Order matters: each name is searched first under the previously matched bone, so parents
    /// must precede their children.
    /// </summary>
    string[] boneNames = new string[]
    {
        "Hips",
        "LeftUpLeg",
        "LeftLeg",
        "LeftFoot",
        "LeftToe",
        "RightUpLeg",
        "RightLeg",
        "RightFoot",
        "RightToe",
        "Spine",
        "Chest",
        "LeftShoulder",
        "LeftArm",
        "LeftForeArm",
        "LeftHand",
        "Neck",
        "Head",
        "RightShoulder",
        "RightArm",
        "RightForeArm",
        "RightHand"
    };

    protected class PejAiTransform
    {
        public Vector3 Position;
        public Quaternion Rotation;
        public Vector3 Scale;

        public PejAiTransform(Vector3 position, Quaternion rotation, Vector3 scale)
        {
            Position = position;
            Rotation = rotation;
            Scale = scale;
        }
    }

    /// <summary>
    /// Local transforms of TargetBones recorded when Preview turns on, index-aligned with
    /// TargetBones.
    /// </summary>
    protected List<PejAiTransform> BonesCache = new List<PejAiTransform>();

    public void CollectBones(Transform root)
    {
        Transform self = gameObject.transform;
        Transform target = root;

        //foreach bone transform in original rig try find relevant one in ours, if not collect next ones
        //and so on until match is found or no better match is found
        foreach (string boneName in boneNames)
        {
            Transform targetBone = target.FindChildRecursive(boneName);
            // When nothing is found under the current bone, both cursors climb one parent at a
            // time, keeping the created hierarchy aligned with the rig, until a match appears or
            // root is reached. E.g. after LeftToe, RightUpLeg is found only after climbing back
            // toward Hips.
            while (targetBone == null && target != root)
            {
                self = self.parent;
                target = target.parent;
                targetBone = target.FindChildRecursive(boneName);
            }
            if (targetBone == null)
            {
                // Names absent from the rig add to neither list, so Bones and TargetBones stay
                // index-aligned.
                continue;
            }

            TargetBones.Add(targetBone);

            // New bones start at the rig bone's world pose, so blending changes nothing until they
            // are moved.
            GameObject bone = new GameObject(boneName);
            Bones.Add(bone.transform);
            bone.transform.SetParent(self);
            bone.transform.position = targetBone.transform.position;
            bone.transform.rotation = targetBone.transform.rotation;

            target = targetBone;
            self = bone.transform;
        }
    }

    public void UpdateBones()
    {
        for (int i = 0; i < Bones.Count; i++)
        {
            // The first collected bone blends in world space; the rest blend local values so they
            // follow their blended parents.
            if (i == 0)
            {
                // Weight 0 keeps the rig pose and 1 copies the helper bone; 0.5 between (0,0,0)
                // and (2,0,0) gives (1,0,0).
                TargetBones[i].position = Vector3.Lerp(TargetBones[i].position, Bones[i].position, Weight);
            }
            else
            {
                TargetBones[i].localPosition = Vector3.Lerp(TargetBones[i].localPosition, Bones[i].localPosition, Weight);
            }
            TargetBones[i].localRotation = Quaternion.Lerp(TargetBones[i].localRotation, Bones[i].localRotation, Weight);
            TargetBones[i].localScale = Vector3.Lerp(TargetBones[i].localScale, Bones[i].localScale, Weight);
        }
    }

    public void Update()
    {
        // On the frame Preview turns on, the pose is only recorded; blending starts the next
        // frame.
        if (Preview && !prevPreviewValue)
        {
            BonesCache.Clear();
            foreach (Transform t in TargetBones)
            {
                BonesCache.Add(new PejAiTransform(t.localPosition, t.localRotation, t.localScale));
            }
        }

        else if (Preview && prevPreviewValue)
        {
            // Restoring first means each frame blends from the recorded pose, so repeated updates
            // do not compound.
            for (int i = 0; i < BonesCache.Count; i++)
            {
                TargetBones[i].localPosition = BonesCache[i].Position;
                TargetBones[i].localRotation = BonesCache[i].Rotation;
                TargetBones[i].localScale = BonesCache[i].Scale;
            }
            UpdateBones();
        }
        else if (!Preview && prevPreviewValue)
        {
            // On the frame Preview turns off, the recorded pose is written back and the cache
            // dropped.
            for (int i = 0; i < TargetBones.Count; i++)
            {
                TargetBones[i].localPosition = BonesCache[i].Position;
                TargetBones[i].localRotation = BonesCache[i].Rotation;
                TargetBones[i].localScale = BonesCache[i].Scale;
            }
            BonesCache.Clear();

        }

        // Remembering the last value lets each branch detect when Preview turns on, stays on, or
        // turns off.
        prevPreviewValue = Preview;
    }
}
