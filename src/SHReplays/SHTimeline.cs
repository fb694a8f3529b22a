/*
 * Holds one property's key frames for one recorded object. Recording appends to a linked list, and
 * PrepareForPlayback freezes it into an array that playback walks. Frames equal to the last key
 * frame are collapsed: only the latest matching time is kept in prevTime, and a copy is written
 * there once the value changes or recording ends. During playback, a cursor moves forward or back
 * from its last position to the key frames around the requested time, then sets visibility and
 * interpolates from them. The cursor starts at -1, so SimulateFirstFrame has to run before
 * UpdateMimicObject.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace SHReplays
{
    public class SHTimeline
    {
        public LinkedList<SHKeyFrame> Timeline = new LinkedList<SHKeyFrame>();
        // Whole timeline to be played back
        public SHKeyFrame[] TimelineForPlayback;

        /// <summary>
        /// Time of the latest frame that matched the last key frame; 0 means no run is pending.
        /// </summary>
        protected float prevTime;

        public delegate SHKeyFrame CreateNewKeyFrameDelegate();
        public CreateNewKeyFrameDelegate CreateNewKeyFrame;
        public SHTimeline(CreateNewKeyFrameDelegate createNewKeyFrame)
        {
            CreateNewKeyFrame = createNewKeyFrame;
        }

        /// <summary>
        /// Playback cursor kept between calls, so each search starts from the last position.
        /// </summary>
        protected int index = -1;
        protected int prevIndex = -1;
        
        public virtual void PrepareForPlayback()
        {
            // Empties the recording list, so recording again starts a fresh list.
            TimelineForPlayback = Timeline.ToArray();
            Timeline.Clear();
        }

        public virtual void SimulateFirstFrame(SHMimicObject mimic)
        {
            index = 0;
            UpdateMimicObject(mimic, TimelineForPlayback[index].Time);
        }

        public virtual void RecordFirstFrame(LanridorThis lanridorThis)
        {
            // An object first seen after recording began gets a hidden key frame at time 0; for
            // example, one first seen at 4.2 gets frames at 0 and 4.2.
            if (SHReplaysManager.Instance.CurrentTime != 0f && Timeline.Count == 0)
            {
                SHKeyFrame tmp = CreateNewKeyFrame();
                tmp.Init(lanridorThis);
                tmp.Visible = false;
                tmp.Time = 0f;
                Timeline.AddLast(tmp);
            }

            SHKeyFrame kf = CreateNewKeyFrame();
            kf.Init(lanridorThis);
            kf.Time = SHReplaysManager.Instance.CurrentTime;
            
            prevTime = 0f;
            Timeline.AddLast(kf);
        }

        public virtual void RecordLastFrame(LanridorThis lanridorThis)
        {
            SHKeyFrame lastKeyFrame = GetLastKeyFrame();
            // Flushes a pending run of unchanged frames, so the value holds until prevTime before
            // the closing hidden frame.
            if (prevTime != 0f && lastKeyFrame != null)
            {
                SHKeyFrame prevFrame = lastKeyFrame.GetCopy();
                prevFrame.Time = prevTime;
                Timeline.AddLast(prevFrame);
            }

            SHKeyFrame kf = CreateNewKeyFrame();
            kf.Init(lanridorThis);
            kf.Visible = false;
            kf.Time = SHReplaysManager.Instance.CurrentTime;
            Timeline.AddLast(kf);

            prevTime = 0f;
        }

        /// <summary>
        /// Example: A at 1.0, A at 1.1, A at 1.2, then B at 1.3. A is stored once, the repeats only
        /// set prevTime to 1.2, and B first flushes a copy of A at 1.2. Time is not assigned to the
        /// new key frame here, unlike in the first-frame and last-frame methods.
        /// </summary>
        public virtual void RecordFrame(LanridorThis lanridorThis)
        {
            SHKeyFrame lastKeyFrame = GetLastKeyFrame();
            bool addNewFrame = true;
            if (lastKeyFrame != null)
            {
                if (lastKeyFrame.IsEqual(lanridorThis))
                {
                    prevTime = SHReplaysManager.Instance.CurrentTime;
                    addNewFrame = false;
                }
                else if (prevTime != 0f)
                {
                    SHKeyFrame prevFrame = lastKeyFrame.GetCopy();
                    prevFrame.Time = prevTime;
                    Timeline.AddLast(prevFrame);
                    prevTime = 0f;
                }
            }

            if (addNewFrame == true)
            {
                SHKeyFrame kf = CreateNewKeyFrame();
                kf.Init(lanridorThis);
                Timeline.AddLast(kf);
            }
        }

        public virtual void UpdateMimicObject(SHMimicObject mimic, float time)
        {
            // An exact hit on the cursor frame is applied without interpolation.
            if (TimelineForPlayback[index].Time.Equals(time))
            {
                mimic.SetMimicObjectActive(TimelineForPlayback[index].Visible);
                TimelineForPlayback[index].ApplyKeyFrame(mimic.MimicComponent, null, 0f);
                return;
            }
            else
            {
                bool backtracked = false;
                prevIndex = index;
                // Forward search stops on the first frame at or after the time, leaving prevIndex
                // on the frame before it.
                if (TimelineForPlayback[index].Time < time)
                {
                    do
                    {
                        prevIndex = index;
                        index++;
                        if (index >= TimelineForPlayback.Length)
                        {
                            break;
                        }
                    }
                    while (TimelineForPlayback[index].Time < time);
                }
                else if (TimelineForPlayback[index].Time > time)
                {
                    // Backward search stops on the first frame at or before the time, leaving
                    // prevIndex on the frame after it.
                    backtracked = true;
                    do
                    {
                        prevIndex = index;
                        index--;
                    }
                    while (index >= 0 && TimelineForPlayback[index].Time > time);
                }

                if (index >= 0 && index < TimelineForPlayback.Length)
                {
                    if (TimelineForPlayback[index].Time.Equals(time))
                    {
                        mimic.SetMimicObjectActive(TimelineForPlayback[index].Visible);
                        TimelineForPlayback[index].ApplyKeyFrame(mimic.MimicComponent, null, 0f);
                        return;
                    }
                    else
                    {
                        // After a forward search, visibility follows the earlier frame, and the
                        // later frame is applied with the earlier one and the time.
                        if (backtracked == false)
                        {
                            mimic.SetMimicObjectActive(TimelineForPlayback[prevIndex].Visible);
                            if (TimelineForPlayback[prevIndex].Visible)
                            {
                                TimelineForPlayback[index].ApplyKeyFrame(mimic.MimicComponent, TimelineForPlayback[prevIndex], time);
                            }
                        }
                        else
                        {
                            mimic.SetMimicObjectActive(TimelineForPlayback[index].Visible);
                            if (TimelineForPlayback[index].Visible)
                            {
                                TimelineForPlayback[prevIndex].ApplyKeyFrame(mimic.MimicComponent, TimelineForPlayback[index], time);
                            }
                        }

                        // The cursor returns to prevIndex: the earlier frame after a forward
                        // search, the later one after a backward search.
                        index = prevIndex;
                    }
                }
                else
                {
                    // The search ran off one end, so the cursor goes back to the end frame and
                    // only that frame's visibility is applied.
                    index = prevIndex;
                    mimic.SetMimicObjectActive(TimelineForPlayback[index].Visible);
                }
            }
            
        }

        protected virtual SHKeyFrame GetLastKeyFrame()
        {
            SHKeyFrame found = null;
            if (Timeline.Count > 0)
            {
                found = Timeline.Last.Value;
            }

            return found;
        }
    }
}
