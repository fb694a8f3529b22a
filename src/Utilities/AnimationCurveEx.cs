/*
 * Plays an AnimationCurve over time like a small tween. Callers call Update once per frame, steer
 * it with Play, PlayReversed, Pause and Stop, and read the scaled result from Value. Both
 * directions share elapsedTime, and deltaTimeSign sets which way it runs.
 */
using System;
using UnityEngine;

namespace Utilities
{
    [Serializable]
    public class AnimationCurveEx
    {
        public AnimationCurve Curve = new AnimationCurve();

        public AnimationCurveExState State { get; private set; }

        public float TimeScale = 1;
        public float ValueScale = 1;

        public bool Realtime = false;

        private float deltaTimeSign = 1;

        private float elapsedTime = 0;

        public AnimationCurveEx()
        {
            State = AnimationCurveExState.Stopped;
        }

        public float Value { get { return Curve.Evaluate(elapsedTime * TimeScale) * ValueScale; } }

        public float Duration
        {
            get
            {
                float duration = 0;

                // A curve with zero or one key has duration 0, so any run stops on its first
                // Update.
                if (Curve.length > 1)
                {
                    duration = Curve.keys[Curve.length - 1].time;
                }

                return duration;
            }
        }

        public void Update()
        {
            if (State == AnimationCurveExState.Playing || State == AnimationCurveExState.PlayingReversed)
            {
                elapsedTime += deltaTimeSign * (Realtime ? Time.unscaledDeltaTime : Time.deltaTime);

                // Both ends are checked in curve time. With the last key at 2 and TimeScale 2, a
                // forward run stops after 1 second of elapsed time.
                if ((deltaTimeSign > 0 && elapsedTime * TimeScale >= Duration) ||
                    (deltaTimeSign < 0 && elapsedTime * TimeScale <= 0))
                {
                    Stop();
                }
            }
        }

        public void Play()
        {
            deltaTimeSign = 1;

            // Only a stopped curve restarts from 0; a paused or reversed one carries on from its
            // current time.
            if (State == AnimationCurveExState.Stopped)
            {

                elapsedTime = 0;
            }

            State = AnimationCurveExState.Playing;
        }

        public void PlayReversed()
        {
            deltaTimeSign = -1;

            if (State == AnimationCurveExState.Stopped)
            {
                elapsedTime = Duration / TimeScale;
            }

            State = AnimationCurveExState.PlayingReversed;
        }

        public void Pause()
        {
            State = AnimationCurveExState.Paused;
        }

        public void Stop()
        {
            // Snaps to the end it was heading for, so Value reads the final point of the run just
            // finished.
            elapsedTime = deltaTimeSign > 0 ? Duration / TimeScale : 0;
            State = AnimationCurveExState.Stopped;
        }

        /// <summary>
        /// Takes 0..1 as a fraction of Duration and ignores TimeScale, ValueScale and playback
        /// state.
        /// </summary>
        public float Evaluate(float normalizedTime)
        {
            return Curve.Evaluate(normalizedTime * Duration);
        }
    }
}
