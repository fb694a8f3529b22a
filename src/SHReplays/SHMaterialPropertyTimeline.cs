/*
 * Timeline for one material property in one material slot. Before each record or playback step it
 * writes its material index and property ID into the current-material fields, then defers to the
 * base timeline. When recording, those fields are on the recorded object; during playback, they
 * are on the mimic component. The base call therefore always runs with this timeline's material
 * and property selected.
 */
using UnityEngine;

namespace SHReplays
{
    public class SHMaterialPropertyTimeline : SHTimeline
    {
        /// <summary>
        /// Both fields stay at -1 until the constructor sets them.
        /// </summary>
        public int MaterialIndex = -1;
        public int PropertyID = -1;

        public SHMaterialPropertyTimeline(CreateNewKeyFrameDelegate createNewKeyFrame, int materialIndex, int propertyId)
            : base(createNewKeyFrame)
        {
            MaterialIndex = materialIndex;
            PropertyID = propertyId;
        }

        protected void PushPropertyInfo(LanridorThis lanridorThis)
        {
            lanridorThis.CurrentMaterialIndex = MaterialIndex;
            lanridorThis.CurrentMaterialPropertyID = PropertyID;
        }

        protected void PushPropertyInfo(SHMimicObject mimic)
        {
            mimic.MimicComponent.CurrentMaterialIndex = MaterialIndex;
            mimic.MimicComponent.CurrentMaterialPropertyID = PropertyID;
        }

        public override void RecordFirstFrame(LanridorThis lanridorThis)
        {
            PushPropertyInfo(lanridorThis);

            base.RecordFirstFrame(lanridorThis);
        }

        public override void RecordLastFrame(LanridorThis lanridorThis)
        {
            PushPropertyInfo(lanridorThis);

            base.RecordLastFrame(lanridorThis);
        }

        public override void RecordFrame(LanridorThis lanridorThis)
        {
            PushPropertyInfo(lanridorThis);

            base.RecordFrame(lanridorThis);
        }

        public override void UpdateMimicObject(SHMimicObject mimic, float time)
        {
            // Has to come before the base call, which applies the key frames for this step.
            PushPropertyInfo(mimic);

            base.UpdateMimicObject(mimic, time);
        }
    }
}
