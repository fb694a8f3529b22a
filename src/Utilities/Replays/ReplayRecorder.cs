/*
 * Decides when a camera's frames are captured for a replay and hands them to ReplayManager.
 * ResetReplayDimensions sizes the capture and resets the manager's ring. StartRecording and
 * StopRecording, called by ReplayManager, switch recording on and off. Update raises
 * _captureNextFrame once per 1/CaptureFPS seconds of real time, and OnRenderImage or OnPostRender,
 * chosen by CaptureWithPostProcesses, spends that flag on one CaptureFrame call.
 */
using UnityEngine;

namespace Utilities.Replays
{
    public class ReplayRecorder : MonoBehaviour
    {
        private enum ReplayRecorderState
        {
            Recording,
            None
        }

        public int CaptureFPS = 60;

        public int FrameHeight = 480;
        private int _frameWidth = 800;
        
        private bool _captureNextFrame = true;
        
        private ReplayRecorderState _state = ReplayRecorderState.None;

        public bool CaptureWithPostProcesses;

        /// <summary>
        /// Set by whichever ReplayRecorder woke last.
        /// </summary>
        public static ReplayRecorder Instance;

        private float _lastFrameCaptureTime;
        private Camera _camera;
        /// <summary>
        /// A main-camera recorder never toggles its camera; any other camera is only enabled for
        /// the frames it captures.
        /// </summary>
        private bool _isAttachedToMainCamera;

        public void Awake()
        {
            ResetReplayDimensions();
            _camera = gameObject.GetComponent<Camera>();
            _isAttachedToMainCamera = _camera.tag == "MainCamera";
            ReplayRecorder.Instance = this;
        }

        private void ResetReplayDimensions()
        {
            if (gameObject.GetComponent<Camera>().targetTexture != null)
            {
                FrameHeight = gameObject.GetComponent<Camera>().targetTexture.height;
                _frameWidth = gameObject.GetComponent<Camera>().targetTexture.width;
            }
            else
            {
                // Without a target texture, width follows the screen aspect: 1920x1080 with
                // FrameHeight 480 gives 853.
                _frameWidth = (int)((float)Screen.width / (float)Screen.height * FrameHeight);
            }
            // Both sides are rounded up to even, so 853 becomes 854, as yuv420p encoding needs
            // even dimensions.
            _frameWidth += _frameWidth % 2;
            FrameHeight += FrameHeight % 2;

            ReplayManager.Instance.CaptureFPS = CaptureFPS;
            ReplayManager.Instance.Reset(_frameWidth, FrameHeight);
        }

        public void StartRecording()
        {
            ResetReplayDimensions();

            // realtimeSinceStartup ignores Time.timeScale, so the capture rate holds in slow
            // motion or pause; at 60 fps the interval is about 16.7 ms.
            _lastFrameCaptureTime = Time.realtimeSinceStartup;
            _state = ReplayRecorderState.Recording;
        }

        public void StopRecording()
        {
            _state = ReplayRecorderState.None;
        }

        public void Update()
        {
            if (_state == ReplayRecorderState.Recording)
            {
                // Enable the camera once per capture interval
                if (Time.realtimeSinceStartup - _lastFrameCaptureTime > 1f / CaptureFPS)
                {
                    _captureNextFrame = true;
                    _lastFrameCaptureTime = Time.realtimeSinceStartup;
                    if (!_isAttachedToMainCamera)
                    {
                        gameObject.GetComponent<Camera>().enabled = true;
                    }
                }

                // Disable camera after every frame to save fps
                if (!_captureNextFrame && !_isAttachedToMainCamera)
                {
                    // This runs on the Updates after a capture has used the flag, switching a
                    // non-main camera off again until the next interval.
                    gameObject.GetComponent<Camera>().enabled = false;
                }
            }
        }
        
        /// <summary>
        /// With post-processes on, the capture happens here. The image is blitted through either
        /// way, so the screen still shows it.
        /// </summary>
        public void OnRenderImage(RenderTexture source, RenderTexture destination)
        {
            if (!CaptureWithPostProcesses)
            {
                Graphics.Blit(source, destination);
                return;
            }
            
            //We should only read the screen buffer after rendering is complete
            if (_state == ReplayRecorderState.Recording && _captureNextFrame)
            {
                ReplayManager.Instance.CaptureFrame();
                _captureNextFrame = false;
            }

            Graphics.Blit(source, destination);
        }

        public void OnPostRender()
        {
            if (CaptureWithPostProcesses)
            {
                return;
            }

            if (_state == ReplayRecorderState.Recording && _captureNextFrame)
            {
                ReplayManager.Instance.CaptureFrame();
                _captureNextFrame = false;
            }
        }
    }
}
