/*
 * Records one bone-transform timeline for a single bone and adds nothing when its playback object
 * is prepared.
 */
using UnityEngine;

namespace SHReplays
{
    public class SHMBoneMimicObject : SHMimicObject
    {
        protected override void InitTimelines(LanridorThis lanridorThis)
        {
            Timelines.Add(new SHTimeline(SHBoneTransformKeyFrame.CreateKeyFrame));
        }

        protected override void PrepareMimicObjectInternal(SHMimic parent)
        {
            
        }
    }
}
