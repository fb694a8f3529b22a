// Stand-in for UnityEngine.AudioSource: plays nothing, but keeps its settings and a playback position that runs in real
// time at the source's pitch; isPlaying holds for the clip's length (always while looping) until Stop. It is a
// MonoBehaviour here so that the player loop's OnEnable starts playOnAwake sources and OnDisable stops them, as the engine does.
using System;
using UnityEngine.Audio;

namespace UnityEngine
{
    public class AudioSource : MonoBehaviour
    {
        AudioClip clipAsset;
        float pitchValue = 1f;
        [NonSerialized] bool playing;
        [NonSerialized] float startedAt, startPos, seek;

        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public int priority { get; set; } = 128;
        public float spatialBlend { get; set; }
        public float dopplerLevel { get; set; } = 1f;
        public bool bypassEffects { get; set; }
        public AudioVelocityUpdateMode velocityUpdateMode { get; set; }
        public AudioMixerGroup outputAudioMixerGroup { get; set; }

        // Changing the clip stops the source.
        public AudioClip clip
        {
            get { return clipAsset; }
            set { if (value != clipAsset) Stop(); clipAsset = value; }
        }

        public float pitch
        {
            get { return pitchValue; }
            set { if (playing && Now > startedAt) { startPos = Position; startedAt = Now; } pitchValue = value; }
        }

        public bool isPlaying
        {
            get
            {
                if (playing && clipAsset != null && !loop && (pitchValue >= 0 ? Position >= clipAsset.length : Position <= 0)) Stop();
                return playing;
            }
        }

        // Seconds into the clip; set before Play to start there.
        public float time
        {
            get
            {
                if (!isPlaying) return seek;
                float p = Position;
                return loop ? Mathf.Repeat(p, clipAsset.length) : Mathf.Clamp(p, 0f, clipAsset.length);
            }
            set
            {
                if (!isPlaying) { seek = value; return; }
                startPos = value;
                if (Now > startedAt) startedAt = Now;
            }
        }

        static float Now { get { return Time.unscaledTime; } }
        float Position { get { return startPos + Math.Max(0f, Now - startedAt) * pitchValue; } }

        public void Play() { PlayDelayed(0f); }
        public void PlayDelayed(float delay)
        {
            if (clipAsset == null || !isActiveAndEnabled) return;
            startPos = playing ? 0f : seek;
            if (startPos == 0f && pitchValue < 0) startPos = clipAsset.length;
            seek = 0f;
            startedAt = Now + delay;
            playing = true;
        }
        public void Stop() { playing = false; seek = 0f; }

        public void GetOutputData(float[] samples, int channel) { Array.Clear(samples, 0, samples.Length); }

        void OnEnable() { if (playOnAwake && !playing) Play(); }
        void OnDisable() { Stop(); }
    }
}
