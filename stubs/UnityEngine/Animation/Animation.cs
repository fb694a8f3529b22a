// Stand-in for the legacy UnityEngine.Animation and what goes with it (AnimationState, AnimationClip, AnimationEvent,
// WrapMode, AnimationBlendMode): named states over clips, played per layer, whose time runs with Time.deltaTime in the
// player loop (the component is a MonoBehaviour here for that); a clip's events are sent to the object as messages when
// its time passes them. Curves are kept for the clip's length but not applied to the object.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Animation : MonoBehaviour
    {
        List<KeyValuePair<string, AnimationClip>> clips = new List<KeyValuePair<string, AnimationClip>>();
        [NonSerialized] List<AnimationState> states;

        public AnimationClip clip { get; set; }

        List<AnimationState> States
        {
            get
            {
                if (states == null) states = clips.Select(c => new AnimationState(this, c.Value, c.Key)).ToList();
                return states;
            }
        }

        public AnimationState this[string name]
        {
            get
            {
                AnimationState s = States.Find(x => x.name == name);
                if (s == null && clip != null && clip.name == name) { AddClip(clip, name); s = States.Last(); }
                return s;
            }
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            List<AnimationState> list = States;
            clips.Add(new KeyValuePair<string, AnimationClip>(newName, clip));
            list.Add(new AnimationState(this, clip, newName));
        }

        public bool isPlaying { get { return States.Any(s => s.enabled); } }

        public bool Play() { return clip != null && Play(clip.name); }
        // Plays the named state, stopping the others of its layer.
        public bool Play(string animation)
        {
            AnimationState state = this[animation];
            if (state == null) return false;
            foreach (AnimationState s in States)
                if (s != state && s.layer == state.layer) s.Stop();
            state.enabled = true;
            return true;
        }

        public void Stop() { foreach (AnimationState s in States) s.Stop(); }

        void Update()
        {
            foreach (AnimationState s in States.ToArray())
                if (s.enabled) s.Advance(Time.deltaTime);
        }
    }

    public class AnimationState
    {
        readonly Animation owner;

        internal AnimationState(Animation owner, AnimationClip clip, string name)
        {
            this.owner = owner;
            this.clip = clip;
            this.name = name;
        }

        public AnimationClip clip { get; }
        public string name { get; set; }
        public bool enabled { get; set; }
        public float time { get; set; }
        public float speed { get; set; } = 1f;
        public float weight { get; set; } = 1f;
        public int layer { get; set; }
        public WrapMode wrapMode { get; set; }
        public AnimationBlendMode blendMode { get; set; }
        public float length { get { return clip.length; } }
        public float normalizedTime { get { return length > 0 ? time / length : 0f; } set { time = value * length; } }
        public float normalizedSpeed { get { return length > 0 ? speed / length : 0f; } set { speed = value * length; } }

        internal void Stop() { enabled = false; time = 0f; }

        internal void Advance(float dt)
        {
            float from = time, to = time + dt * speed, len = length;
            WrapMode mode = wrapMode == WrapMode.Default ? clip.wrapMode : wrapMode;
            bool repeats = mode == WrapMode.Loop || mode == WrapMode.PingPong;
            time = to;
            if (len <= 0f) { if (!repeats) Stop(); return; }
            if (to <= from) { if (to <= 0f && !repeats) Stop(); return; }
            if (repeats)
            {
                for (float at = Mathf.Repeat(from, len), left = to - from; left > 0f && enabled; left -= len - at, at = 0f)
                    Fire(at, Math.Min(len, at + left));
                return;
            }
            Fire(from, Math.Min(to, len));
            if (to < len) return;
            if (mode == WrapMode.ClampForever) time = len;
            else Stop();
        }

        // Sends the events passed between from and to (those at 0 when starting from 0) to the animated object.
        void Fire(float from, float to)
        {
            foreach (AnimationEvent e in clip.events)
                if ((e.time > from || e.time == 0f && from == 0f) && e.time <= to && owner != null)
                    owner.gameObject.SendMessage(e.functionName, null, SendMessageOptions.DontRequireReceiver);
        }
    }

    public class AnimationClip : Object
    {
        readonly List<AnimationEvent> eventList = new List<AnimationEvent>();
        readonly List<AnimationCurve> curves = new List<AnimationCurve>();

        public WrapMode wrapMode { get; set; }
        // The time of the last key of its curves.
        public float length { get { return curves.Select(c => c.length > 0 ? c.keys[c.length - 1].time : 0f).DefaultIfEmpty(0f).Max(); } }
        public AnimationEvent[] events
        {
            get { return eventList.ToArray(); }
            set { eventList.Clear(); eventList.AddRange(value); eventList.Sort((a, b) => a.time.CompareTo(b.time)); }
        }

        public void AddEvent(AnimationEvent evt) { events = events.Concat(new[] { evt }).ToArray(); }
        /// <summary>
        /// Only the curve is kept, whatever the path, type and property, and a null curve is added
        /// like any other; Unity binds the curve to that property and removes the curve there when
        /// given null.
        /// </summary>
        public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve) { curves.Add(curve); }
    }

    public class AnimationEvent
    {
        public float time { get; set; }
        public string functionName { get; set; }
    }

    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
    public enum AnimationBlendMode { Blend, Additive }
}
