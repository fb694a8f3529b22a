/*
 * Records slow-motion requests as time and slowmo key frames, then reads the factor for a given
 * time. Each request adds a ramp from the last stored value to the target. A request with a
 * duration also queues a hold and a return to 1, which a later overlapping request removes.
 * GetSlowmo eases between the two key frames around the time and returns the reciprocal of the
 * eased value.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SHReplays
{
    public class SHReplaySlowmoKeyFrame
    {
        public float Time;
        public float Slowmo = 1.0f;
    }

    public class SHReplaySlowmo
    {
        /// <summary>
        /// Key frames in append order; lookups assume their times do not decrease.
        /// </summary>
        public LinkedList<SHReplaySlowmoKeyFrame> Timeline = new LinkedList<SHReplaySlowmoKeyFrame>();
        /// <summary>
        /// The queued hold and return-to-1 pair from the last request that had a duration, kept so
        /// a later request can remove them.
        /// </summary>
        private SHReplaySlowmoKeyFrame DelayedKeyFrame0;
        private SHReplaySlowmoKeyFrame DelayedKeyFrame1;

        /// <summary>
        /// Default ramp length in seconds into a target, and always the length of the return ramp
        /// back to 1.
        /// </summary>
        public const float SlowmoInterpolationTime = 0.05f;

        public void Clear()
        {
            Timeline.Clear();
            DelayedKeyFrame0 = null;
            DelayedKeyFrame1 = null;
        }

        /// <summary>
        /// Example: Record(0.2, 10, 1) on an empty list adds (10, 1) and (10.05, 0.2), then the
        /// queued pair (11.05, 0.2) and (11.1, 1). The return ramp always uses the constant
        /// SlowmoInterpolationTime, not the slowmoInterpolationTime argument.
        /// </summary>
        public void Record(float targetSlowmo, float time, float duration, float slowmoInterpolationTime = SlowmoInterpolationTime)
        {
            // A new request before the queued return point drops that queued return, so
            // the new ramp continues from the previous value instead.
            if (DelayedKeyFrame0 != null && DelayedKeyFrame0.Time > time)
            {
                Timeline.Remove(DelayedKeyFrame0);
                Timeline.Remove(DelayedKeyFrame1);
                DelayedKeyFrame0 = null;
                DelayedKeyFrame1 = null;
            }

            SHReplaySlowmoKeyFrame lastKeyFrame = GetLastKeyframe();
            if (lastKeyFrame != null)
            {
                Record(lastKeyFrame.Slowmo, time);
            }
            else
            {
                Record(1.0f, time);
            }

            Record(targetSlowmo, time + slowmoInterpolationTime);
            if (duration > 0.0f)
            {
                lastKeyFrame = GetLastKeyframe();
                DelayedKeyFrame0 = new SHReplaySlowmoKeyFrame();
                DelayedKeyFrame0.Slowmo = lastKeyFrame.Slowmo;
                DelayedKeyFrame0.Time = lastKeyFrame.Time + duration;
                Timeline.AddLast(DelayedKeyFrame0);

                DelayedKeyFrame1 = new SHReplaySlowmoKeyFrame();
                DelayedKeyFrame1.Slowmo = 1.0f;
                DelayedKeyFrame1.Time = DelayedKeyFrame0.Time + SlowmoInterpolationTime;
                Timeline.AddLast(DelayedKeyFrame1);
            }
        }

        protected void Record(float targetSlowmo, float time)
        {
            SHReplaySlowmoKeyFrame kf = new SHReplaySlowmoKeyFrame();
            kf.Time = time;
            kf.Slowmo = targetSlowmo;

            Timeline.AddLast(kf);
        }

        public float GetSlowmo(float time)
        {
            float slowmo = 1.0f;
            if (Timeline.Count > 0)
            {
                // Walks from the front to the first key frame later than the time, then eases
                // between that frame and the one before it.
                LinkedListNode<SHReplaySlowmoKeyFrame> currentNode = Timeline.First;
                slowmo = currentNode.Value.Slowmo;
                while (currentNode.Next != null)
                {
                    currentNode = currentNode.Next;
                    if (currentNode.Value.Time > time)
                    {
                        SHReplaySlowmoKeyFrame kf0 = currentNode.Previous.Value;
                        SHReplaySlowmoKeyFrame kf1 = currentNode.Value;
                        // Eases from kf0's value toward kf1's by the elapsed fraction of the gap.
                        // Halfway between 1 and 0.2, the in-out sine curve gives 0.6, which
                        // returns about 1.67.
                        slowmo = 1.0f / Interpolate.Ease(Interpolate.EaseType.EaseInOutSine).Invoke(
                                    kf0.Slowmo,
                                    kf1.Slowmo - kf0.Slowmo,
                                    (time - kf0.Time) / (kf1.Time - kf0.Time),
                                    1.0f);

                        break;
                    }
                }
            }

            return slowmo;
        }

        protected SHReplaySlowmoKeyFrame GetLastKeyframe()
        {
            SHReplaySlowmoKeyFrame found = null;
            if (Timeline.Count > 0)
            {
                found = Timeline.Last.Value;
            }

            return found;
        }
    }
}
