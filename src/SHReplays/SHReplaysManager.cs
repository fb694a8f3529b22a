/*
 * Lazily created shared manager that ties recording and playback together. While recording,
 * CurrentTime advances by real level time multiplied by the slow-motion factor, and stopping fixes
 * ReplayTotalTime from it. StartPlayback turns the recorded mimic lists into playback arrays.
 * PlaybackUpdate and SetPlaybackTime then wrap the playback time into the recorded length and
 * update every mimic. StopPlayback clears the mimics and both times, so playing again needs a new
 * recording.
 */
using System.Linq;
using UnityEngine;

namespace SHReplays
{
    public class SHReplaysManager
    {
        private static SHReplaysManager _instance;
        public static SHReplaysManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new SHReplaysManager();
                }

                return _instance;
            }
        }

        public SHReplaysManager()
        {
            MimicsManager = new SHMimicsManager();
            SlowmoManager = new SHReplaySlowmo();
            IsRecording = false;
            Playback = false;
        }

        public SHMimicsManager MimicsManager { get; private set; }
        public SHReplaySlowmo SlowmoManager { get; private set; }

        public bool IsRecording { get; private set; }
        public void StartRecording()
        {
            // Ends any recording in progress before clearing, so restarting behaves like a stop
            // followed by a start.
            StopRecording();

            MimicsManager.Clear();
            SlowmoManager.Clear();

            // Slow-motion key frames are timed relative to this real-time mark, while CurrentTime
            // restarts from zero.
            RecordingStartTime = Time.timeSinceLevelLoad;
            PrevTimeSinceLevelLoad = Time.timeSinceLevelLoad;
            CurrentTime = 0;
            ReplayTotalTime = 0f;

            IsRecording = true;
        }

        public void StopRecording(bool deleteLast = false)
        {
            if (IsRecording)
            {
                IsRecording = false;

                UpdateTime();
                // The recorded clock at stop becomes the wrap length for playback.
                ReplayTotalTime = CurrentTime;

                // Marks each mimic still in the recording lists to skip recording its last frame.
                if (deleteLast)
                {
                    MimicsManager.IgnoreRecordingLastFrame();
                }
            }
        }

        public float CurrentTime { get; protected set; }
        public float ReplayTotalTime { get; protected set; }
        public float RecordingStartTime { get; protected set; }
        public float PrevTimeSinceLevelLoad { get; set; }

        public void ResetRecordingStartTime()
        {
            RecordingStartTime = 0f;
        }

        /// <summary>
        /// Example: a real step of 0.02 s with GetSlowmo returning 5 adds 0.1 to CurrentTime.
        /// </summary>
        public void UpdateTime()
        {
            if (IsRecording)
            {
                float slowmo = SlowmoManager.GetSlowmo(Time.timeSinceLevelLoad - RecordingStartTime);
                CurrentTime = CurrentTime + (Time.timeSinceLevelLoad - PrevTimeSinceLevelLoad) * slowmo;
                PrevTimeSinceLevelLoad = Time.timeSinceLevelLoad;
            }
        }

        /// <summary>
        /// Adds a gap to the recorded clock without any real time passing.
        /// </summary>
        public void InsertDelay(float delay)
        {
            CurrentTime += delay;
        }

        /// <summary>
        /// Times the request by real level time since recording start, the same clock UpdateTime
        /// uses to read it.
        /// </summary>
        public void Slowmo(float targetSlowmo, float duration, float slowmoInterpolationTime = SHReplaySlowmo.SlowmoInterpolationTime)
        {
            SlowmoManager.Record(targetSlowmo, Time.timeSinceLevelLoad - RecordingStartTime, duration, slowmoInterpolationTime);
        }

        #region Weapon mimics

        public void ShowWeaponMimics()
        {
            if (Playback)
            {
                MimicsManager.ShowWeaponMimics();
            }
        }

        public void HideWeaponMimics()
        {
            if (Playback)
            {
                MimicsManager.HideWeaponMimics();
            }
        }

        #endregion

        #region Playback

        public bool Playback { get; private set; }
        public bool Rewind { get; set; }

        /// <summary>
        /// Defaults to 30; PlaybackUpdate multiplies each frame's deltaTime by it.
        /// </summary>
        protected float playbackSpeed = 30.0f;
        public float PlaybackSpeed
        {
            get
            {
                return playbackSpeed;
            }

            set
            {
                // Negative values clamp to 0; direction comes from Rewind instead.
                playbackSpeed = Mathf.Max(0.0f, value);
            }
        }

        public void StartPlayback()
        {
            if (!Playback)
            {
                MimicsManager.PrepareMimics();
                // Slow-motion key frames are cleared here; PlaybackUpdate advances time by
                // PlaybackSpeed alone.
                SlowmoManager.Clear();

                Playback = true;
                PlaybackTime = 0.0f;
            }
        }

        /// <summary>
        /// When not playing back, this only returns the current playback time.
        /// </summary>
        public float SetPlaybackTime(float time)
        {
            if (Playback)
            {
                PlaybackTime = CorrectPlaybackTime(time);
                MimicsManager.UpdateMimics(PlaybackTime);
            }

            return PlaybackTime;
        }

        public void PlaybackUpdate()
        {
            if (Playback)
            {
                // Example: at 60 fps with speed 30, each frame moves playback time by 0.5,
                // backwards when Rewind is set.
                PlaybackTime = PlaybackTime + Time.deltaTime * PlaybackSpeed * (Rewind ? -1.0f : 1.0f);

                PlaybackTime = CorrectPlaybackTime(PlaybackTime);

                MimicsManager.UpdateMimics(PlaybackTime);
            }
        }

        /// <summary>
        /// Wraps by whole lengths into 0 to ReplayTotalTime; with a total of 10, -3 becomes 7, 23
        /// becomes 3 and 10 stays 10. A total of zero or less returns 0, which also keeps the loops
        /// from running forever.
        /// </summary>
        public float CorrectPlaybackTime(float playbackTime)
        {
            if (ReplayTotalTime <= 0.0f)
            {
                return 0.0f;
            }

            while (playbackTime < 0.0f)
            {
                playbackTime += ReplayTotalTime;
            }

            while (playbackTime > ReplayTotalTime)
            {
                playbackTime -= ReplayTotalTime;
            }

            return playbackTime;
        }

        public void StopPlayback()
        {
            Playback = false;

            // Destroys the prepared mimics and resets mimic IDs.
            MimicsManager.Clear();

            ReplayTotalTime = 0.0f;
            PlaybackTime = 0.0f;
        }

        public float PlaybackTime { get; protected set; }

        #endregion
    }
}
