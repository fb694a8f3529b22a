/*
 * Abstract base for one recorded instance and its replay object, holding a list of timelines that
 * subclasses fill in InitTimelines. Recording runs Init, Acquire for the first frame, RecordFrame
 * each frame, and Release for the last frame unless IgnoreRecordingLastFrame is set. Playback runs
 * PrepareMimicObject, which readies the timelines, creates an inactive GameObject with an
 * SHMimicComponent, lets the subclass add components and simulates the first frame;
 * UpdateMimicObject then applies the timelines at a given time until OnDestroy destroys the
 * GameObject.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace SHReplays
{
    public abstract class SHMimicObject
    {
        public int MimicObjectID { get; protected set; }
        public int MimicID { get; protected set; }

        protected abstract void InitTimelines(LanridorThis lanridorThis);
        protected abstract void PrepareMimicObjectInternal(SHMimic parent);
        public GameObject MimicObject { get; protected set; }
        public SHMimicComponent MimicComponent { get; protected set; }
        public List<SHTimeline> Timelines = new List<SHTimeline>();
        public bool IsAcquired { get; protected set; }
        public bool IsWeapon { get; set; }
        public bool IsHidden { get; protected set; }
        public virtual bool IgnoreRecordingLastFrame { get; set; }

        public SHMimicObject()
        {
            MimicID = -1;
            MimicObjectID = -1;
            MimicObject = null;
            IsAcquired = false;
            IsWeapon = false;
            IsHidden = false;
            IgnoreRecordingLastFrame = false;
        }

        /// <summary>
        /// Resets identity and state and builds the timelines from the source's state at this
        /// moment; MimicID is the owning SHMimic's ID.
        /// </summary>
        public virtual void Init(int parentId, int id, LanridorThis lanridorThis)
        {
            MimicID = parentId;
            MimicObjectID = id;
            MimicObject = null;
            IsAcquired = false;
            IsWeapon = false;
            IsHidden = false;

            InitTimelines(lanridorThis);
            IgnoreRecordingLastFrame = false;
        }

        /// <summary>
        /// Adds one timeline per recordable property on the source's renderer, picking the keyframe
        /// type from the property type and tagging it with the material index and property ID;
        /// types not listed add no timeline.
        /// </summary>
        protected virtual void InitTimelinesForMaterialProperties(LanridorThis lanridorThis)
        {
            for (int i = 0; i < lanridorThis.RendererWrapper.RecordableProperties.Count; i++)
            {
                var recordableProperty = lanridorThis.RendererWrapper.RecordableProperties[i];
                switch (recordableProperty.Type)
                {
                    case MaterialDefinition.MaterialPropertyType.Float:
                        Timelines.Add(new SHMaterialPropertyTimeline(
                            SHFloatMaterialPropertyKeyFrame.CreateKeyFrame,
                            recordableProperty.MaterialIndex, recordableProperty.ID)
                        );
                        break;
                    case MaterialDefinition.MaterialPropertyType.Color:
                        Timelines.Add(new SHMaterialPropertyTimeline(
                            SHColorMaterialPropertyKeyFrame.CreateKeyFrame,
                            recordableProperty.MaterialIndex, recordableProperty.ID)
                        );
                        break;
                    case MaterialDefinition.MaterialPropertyType.Vector:
                        Timelines.Add(new SHMaterialPropertyTimeline(
                            SHVectorMaterialPropertyKeyFrame.CreateKeyFrame,
                            recordableProperty.MaterialIndex, recordableProperty.ID)
                        );
                        break;
                    case MaterialDefinition.MaterialPropertyType.Matrix:
                        Timelines.Add(new SHMaterialPropertyTimeline(
                            SHMatrixMaterialPropertyKeyFrame.CreateKeyFrame,
                            recordableProperty.MaterialIndex, recordableProperty.ID)
                        );
                        break;
                }
            }
        }

        /// <summary>
        /// Calls SetActive only on a change of state; the camera subclass overrides this to swap
        /// cameras too.
        /// </summary>
        public virtual void SetMimicObjectActive(bool active)
        {
            if (MimicObject.activeSelf != active) MimicObject.SetActive(active);
        }

        /// <summary>
        /// Timelines are readied before the GameObject exists, and SimulateFirstFrame runs last,
        /// after the subclass has added its components and the object is deactivated.
        /// </summary>
        public virtual void PrepareMimicObject(SHMimic parent)
        {
            PrepareTimelineForPlayback();

            StringBuilder sb = new StringBuilder();
            sb.Append("Mimic: ");
            sb.Append(MimicID);
            sb.Append('-');
            sb.Append(MimicObjectID);
            // Named from both IDs, e.g. MimicID 3 and MimicObjectID 7 give "Mimic: 3-7".
            MimicObject = new GameObject(sb.ToString());
            MimicComponent = MimicObject.AddComponent<SHMimicComponent>();
            MimicComponent.Transform = MimicObject.transform;
            PrepareMimicObjectInternal(parent);
            MimicObject.SetActive(false);

            SimulateFirstFrame();
        }

        public virtual void OnDestroy()
        {
            Object.Destroy(MimicObject);
        }

        protected virtual void PrepareTimelineForPlayback()
        {
            for (int i = 0; i < Timelines.Count; i++)
            {
                Timelines[i].PrepareForPlayback();
            }
        }

        protected virtual void SimulateFirstFrame()
        {
            for (int i = 0; i < Timelines.Count; i++)
            {
                Timelines[i].SimulateFirstFrame(this);
            }
        }

        /// <summary>
        /// Marks the object as in use, which keeps SHMimic from handing it out again until Release.
        /// </summary>
        public virtual void Acquire(LanridorThis lanridorThis)
        {
            IsAcquired = true;
            for (int i = 0; i < Timelines.Count; i++)
            {
                Timelines[i].RecordFirstFrame(lanridorThis);
            }
        }

        public virtual void Release(LanridorThis lanridorThis)
        {
            IsAcquired = false;
            // With the flag set, no final sample is recorded at release.
            if (!IgnoreRecordingLastFrame)
            {
                for (int i = 0; i < Timelines.Count; i++)
                {
                    Timelines[i].RecordLastFrame(lanridorThis);
                }
            }
        }

        public virtual void RecordFrame(LanridorThis lanridorThis)
        {
            for (int i = 0; i < Timelines.Count; i++)
            {
                Timelines[i].RecordFrame(lanridorThis);
            }
        }

        public virtual void UpdateMimicObject(float time)
        {
            // Hidden objects skip every timeline, so they keep whatever state was last applied.
            if (!IsHidden)
            {
                for (int i = 0; i < Timelines.Count; i++)
                {
                    Timelines[i].UpdateMimicObject(this, time);
                }
            }
        }

        /// <summary>
        /// Only sets the flag; subclasses such as the mesh mimic object also disable their
        /// renderer.
        /// </summary>
        public virtual void Hide()
        {
            IsHidden = true;
        }

        public virtual void Show()
        {
            IsHidden = false;
        }
    }
}
