using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Utilities.CameraEffects
{
    /// <summary>
    /// A named camera effect. It runs over Duration seconds (sped up by TimeScale) forwards or
    /// reversed, for Loops rounds (0: until stopped), on real or game time; Time is its position in
    /// 0..1. Each channel is a curve over that position whose value is written to a float field of
    /// the camera effect components in the scene (CameraEffectRoll.Value,
    /// CameraEffectRotation.AngleX, CameraEffectPositionOffset.OffsetY, ...).
    /// </summary>
    public class CameraEffectsInterpolator
    {
        public readonly string Name;
        public float Duration = 1f;
        public float TimeScale = 1f;
        public int Loops = 1;
        public bool Realtime = true;
        public readonly List<KeyValuePair<AnimationCurveWrapper, FieldInfo>> Channels = new List<KeyValuePair<AnimationCurveWrapper, FieldInfo>>();

        float time;
        int rounds;
        PlayMode mode;

        public CameraEffectsInterpolator(string name) { Name = name; }

        public InterpolatorState State { get; private set; }

        public float Time
        {
            get { return time; }
            set { time = Mathf.Clamp01(value); Apply(); }
        }

        // Starts from the current position; one that stands at the end it is heading for starts over. A speed replaces TimeScale.
        public void Play(PlayMode mode = PlayMode.Normal, float speed = -1f)
        {
            this.mode = mode;
            if (speed >= 0f) TimeScale = speed;
            if (mode == PlayMode.Normal && time >= 1f) time = 0f;
            if (mode == PlayMode.Reversed && time <= 0f) time = 1f;
            rounds = 0;
            State = InterpolatorState.Playing;
            Apply();
        }

        public void Stop() { State = InterpolatorState.Stopped; }

        public void Reset()
        {
            State = InterpolatorState.Stopped;
            Time = 0f;
        }

        public void SetTimeAndUpdate(float value) { Time = value; }

        internal void Update()
        {
            if (State != InterpolatorState.Playing) return;
            float dt = (Realtime ? UnityEngine.Time.unscaledDeltaTime : UnityEngine.Time.deltaTime) * TimeScale;
            float step = Duration > 0f ? dt / Duration : 1f;
            bool forward = mode == PlayMode.Normal;
            time += forward ? step : -step;
            // A position within rounding error of the end counts as the end.
            if (forward ? time >= 1f - 1e-4f : time <= 1e-4f)
            {
                rounds++;
                if (Loops > 0 && rounds >= Loops)
                {
                    time = forward ? 1f : 0f;
                    State = InterpolatorState.Stopped;
                }
                else time = Mathf.Clamp01(forward ? time - 1f : time + 1f);
            }
            Apply();
        }

        void Apply()
        {
            foreach (KeyValuePair<AnimationCurveWrapper, FieldInfo> channel in Channels)
            {
                float value = channel.Key.Evaluate(time);
                foreach (Object target in Object.FindObjectsOfType(channel.Value.DeclaringType)) channel.Value.SetValue(target, value);
            }
        }
    }
}
