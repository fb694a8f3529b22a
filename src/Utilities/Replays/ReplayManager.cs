/*
 * Records gameplay into an mp4 by piping raw frames to an ffmpeg child process, then saves a JSON
 * spec beside the video and hands it off for upload. ReplayRecorder calls Reset to size a 64-slot
 * ring of render textures, which CaptureFrame needs, and then feeds frames in through
 * CaptureFrame. StartNewCapture launches ffmpeg and EndCapture finishes. Frames leave the ring one
 * at a time under a shared FramePipeState. Calls queued on DelayedInvokeMarshal read pixels and
 * bytes, while a background thread writes them to ffmpeg's stdin.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using Assets.Scripts.Utilities;
using Assets.Scripts.Utilities.Replays;
using UnityEngine;

namespace Utilities.Replays
{
    public class ReplayManager
    {
        public int CaptureFPS { get; set; }

        /// <summary>
        /// A capture counts as running from the moment StartNewCapture sets the output path until
        /// EndCapture or CloseStreamAndUpload clears it.
        /// </summary>
        public bool IsCapturing { get { return !String.IsNullOrEmpty(_currentOutputPath); } }
        public bool IsCaptureEnding { get; set; }

        public int FramesCaptured { get; private set; }
        public int FramesDropped { get; private set; }

        public int FrameHeight { get; private set; }
        public int FrameWidth { get; private set; }

        public static ReplayManager Instance { get { return _instance; } }

        /// <summary>
        /// Describes one saved replay; it is serialized to a .replayspec file next to the mp4 and
        /// read back by GetCompleteReplayList.
        /// </summary>
        [Serializable]
        public class EncodedReplaySpec
        {
            /// <summary>
            /// Level name and number are taken when the spec is created, so build it while the
            /// recorded level is still loaded.
            /// </summary>
            public EncodedReplaySpec()
            {
                LevelName = Application.loadedLevelName;
                LevelNumber = Application.loadedLevel;
            }

            public string LevelName { get; private set; }
            public int LevelNumber { get; private set; }
            public bool Victory { get; set; }
            public int Score { get; set; }
            public float RealDuration { get; set; }
            public float Duration { get; set; }
            public DateTime CaptureFinished { get; set; }
            public string[] Tags { get; set; }
            public string[] Modifiers { get; set; }
            public string Path { get; set; }
        }

        /// <summary>
        /// Stages one frame passes through. PushFrame sets AcquiredProxyTexture, the piping thread
        /// sets AcquiringBytes, GetBytesFromProxyTexture sets PipingBytes, and the thread returns
        /// to WaitingForFrame after writing.
        /// </summary>
        private enum FramePipeState
        {
            WaitingForFrame,
            AcquiredProxyTexture,
            AcquiringBytes,
            PipingBytes
        }

        private const int BufferCapacity = 64;

        private const string FFMPEGPath = "/FFMPEGEncoding/ffmpeg.exe";
        /// <summary>
        /// Placeholders are capture fps, WidthxHeight and output path. Silent audio plus raw rgb32
        /// frames from stdin go in; the filters remix colour channels and flip vertically, and x264
        /// output comes out at 60 fps in yuv420p.
        /// </summary>
        private const string FFMPEGArguments = "-f lavfi -i aevalsrc=0 -r {0} -s {1} -vcodec rawvideo -f rawvideo -pix_fmt rgb32 -i pipe: -shortest -codec:v libx264 -preset fast -vf \"[in]colorchannelmixer=0:0:1:0:0:1:0:0:1:0:0[middle];[middle]vflip[out]\" -r 60 -pix_fmt yuv420p \"{2}\"";
        private const string OutputPathFormat = "/Screenshots/Replays/{0}";

        private static readonly ReplayManager _instance = new ReplayManager();

        /// <summary>
        /// This is the next ring slot CaptureFrame writes to; the slot just before it holds the
        /// newest frame.
        /// </summary>
        private int _bufferCursor;
        private RenderTexture[] _frames;
        private bool[] _shouldEncodeFrame;

        private StreamWriter _currentEncoderStream;
        private Process _currentFfmpegProcess;
        private string _currentOutputPath;
        
        private FramePipeState _framePipeState;
        private Texture2D _proxyTexture;
        private Thread _framePipingThread;
        /// <summary>
        /// Filled by GetBytesFromProxyTexture and written out by the piping thread, this buffer is
        /// reused while the frame size stays the same.
        /// </summary>
        private byte[] _frameBytes;
        
        public void Reset(int frameWidth, int frameHeight)
        {           
            // Textures are only rebuilt on the first call or when the size changes, and the old
            // ones are released first.
            if (_frames == null || FrameHeight != frameHeight || FrameWidth != frameWidth)
            {
                FrameHeight = frameHeight;
                FrameWidth = frameWidth;

                if (_frames != null)
                {
                    for (int i = 0; i < _frames.Length; i++)
                    {
                        _frames[i].Release();
                    }
                }                

                _frames = new RenderTexture[BufferCapacity];
                for (int i = 0; i < BufferCapacity; i++)
                {
                    _frames[i] = new RenderTexture(FrameWidth, FrameHeight, 0, RenderTextureFormat.ARGB32);
                    _frames[i].filterMode = FilterMode.Point;
                }
            }
            
            // Every call clears pending flags and rewinds the cursor, so frames captured before a
            // Reset are never encoded.
            _shouldEncodeFrame = new bool[BufferCapacity];
            _bufferCursor = 0;
            _framePipeState = FramePipeState.WaitingForFrame;
        }

        public void StartNewCapture()
        {
            if (_currentEncoderStream != null)
            {
                _currentEncoderStream.Close();
            }

            if (_currentFfmpegProcess != null)
            {
                _currentFfmpegProcess.Close();
            }
          
            // Exactly one enabled ReplayRecorder is expected. None logs an error and starts
            // nothing, and more than one makes SingleOrDefault throw.
            var recorder = UnityEngine.Object.FindObjectsOfType<ReplayRecorder>().SingleOrDefault(r => r.enabled);
            if (recorder != null)
            {
                recorder.StartRecording();
            }
            else
            {
                UnityEngine.Debug.LogError("Attempting to start a replay wih no enabled ReplayRecorder");
                return;
            }

            // The name is a yy-MM-dd-HH-mm-ss timestamp, the level index and the level name, so
            // captures of one level sort by time.
            var fileName = String.Format("{0}_{1}_{2}.mp4", DateTime.Now.ToString("yy-MM-dd-HH-mm-ss"), Application.loadedLevel, Application.loadedLevelName);
            var filePath = Application.persistentDataPath + String.Format(OutputPathFormat, fileName);
            var ffmpegProgramPath = Application.dataPath + FFMPEGPath;
            // recorder.StartRecording above calls Reset through ResetReplayDimensions, so the size
            // passed to ffmpeg is current.
            var ffmpegArguments = string.Format(FFMPEGArguments, CaptureFPS, FrameWidth + "x" + FrameHeight, filePath);

            Directory.CreateDirectory(Path.GetDirectoryName(filePath));
            var process = new Process();

            // Standard input is redirected because frames reach ffmpeg only through its stdin.
            process.StartInfo = new ProcessStartInfo
            {
                CreateNoWindow = true,
                UseShellExecute = false,
                FileName = ffmpegProgramPath,
                Arguments = ffmpegArguments,
                RedirectStandardInput = true
            };
            
            process.EnableRaisingEvents = true;
            process.Start();

            _currentFfmpegProcess = process;
            _currentEncoderStream = process.StandardInput;
            // Setting the path last is what makes IsCapturing true.
            _currentOutputPath = filePath;
        }

        public void CaptureFrame()
        {
            // A slot still waiting to be encoded is overwritten and counted as dropped; this
            // happens once the encoder lags 64 captures behind.
            if (_shouldEncodeFrame[_bufferCursor])
            {
                FramesDropped++;
            }

            // This copies whatever RenderTexture.active holds at the moment of the call, so the
            // caller decides which image is captured.
            Graphics.Blit(RenderTexture.active, _frames[_bufferCursor]);
            _shouldEncodeFrame[_bufferCursor] = true;
            _bufferCursor = (_bufferCursor + 1)%BufferCapacity;

            // Ask for the encoder to start working
            DelayedInvokeMarshal.Instance.Enqueue(EncodePendingFrames, 0, true);
        }

        private void EncodePendingFrames()
        {
            // Only one frame is processed at a time. A busy pipeline is picked up again when the
            // piping thread finishes a frame and queues this method.
            if (_framePipeState != FramePipeState.WaitingForFrame)
            {
                return;
            }

            // Scans the ring oldest-first, starting one past the cursor and stopping before it;
            // with cursor 5 it checks 6 to 63, then 0 to 4.
            for (int i = (_bufferCursor + 1)%BufferCapacity; i != _bufferCursor; i = (i + 1)%BufferCapacity)
            {
                if (_shouldEncodeFrame[i])
                {
                    PushFrame(_frames[i]);
                    _shouldEncodeFrame[i] = false;
                    return;
                }
            }

            // With nothing left to send, an ending capture gets its file closed and uploaded.
            if (IsCaptureEnding || _currentEncoderStream == null)
            {
                DelayedInvokeMarshal.Instance.Enqueue(CloseStreamAndUpload, 0, true);                
            }
        }

        private void PushFrame(RenderTexture frame)
        {
            if (_currentEncoderStream == null || !_currentEncoderStream.BaseStream.CanWrite)
            {
                return;
            }

            //Configure proxyTexture
            if (_proxyTexture == null || _proxyTexture.width != frame.width || _proxyTexture.height != frame.height)
            {
                _proxyTexture = new Texture2D(frame.width, frame.height, TextureFormat.ARGB32, false);
            }

            // The piping thread is started on the first frame and restarted whenever it is not
            // running, for example after an abort.
            if (_framePipingThread == null || !_framePipingThread.IsAlive)
            {
                UnityEngine.Debug.LogWarning("Replay encoder pipe thread dead. Restarting.");
                _framePipingThread = new Thread(PipeFramesToFFMPEG);
                _framePipingThread.Start();
                _framePipeState = FramePipeState.WaitingForFrame;
            }

            if (_framePipeState != FramePipeState.WaitingForFrame)
            {
                UnityEngine.Debug.LogWarning("Replay frame dropped in encoding. Pipe stalled. Consider decreasing PipeFrames thread spin interval or rewriting the code to support multiple textures in processing pipeline.");
                return;
            }
            
            // ReadPixels reads from RenderTexture.active, so the frame is made active briefly and
            // the previous target is restored afterwards.
            var tmp = RenderTexture.active;
            RenderTexture.active = frame;
            _proxyTexture.ReadPixels(new Rect(0, 0, _proxyTexture.width, _proxyTexture.height), 0, 0);
            _proxyTexture.Apply();
            _framePipeState = FramePipeState.AcquiredProxyTexture;
            RenderTexture.active = tmp;
        }

        private void GetBytesFromProxyTexture()
        {
            Color32[] px = _proxyTexture.GetPixels32();
            if (px == null || px.Length == 0)
            {
                return;
            }
                
            // Color32 is 4 bytes, so an 854x480 frame needs 409,920 * 4 = 1,639,680 bytes.
            int length = System.Runtime.InteropServices.Marshal.SizeOf(typeof(Color32)) * px.Length;
            if (_frameBytes == null || _frameBytes.Length != length)
            {
                _frameBytes = new byte[length];
            }

            GCHandle handle = new GCHandle();
            try
            {
                // Pinning keeps the pixel array in place while its raw bytes are copied in Color32
                // order, with no per-pixel loop.
                handle = GCHandle.Alloc(px, GCHandleType.Pinned);
                Marshal.Copy(handle.AddrOfPinnedObject(), _frameBytes, 0, length);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError(e);

                _framePipeState = FramePipeState.WaitingForFrame;
            }
            finally
            {
                if (handle != new GCHandle()) handle.Free();
            }

            _framePipeState = FramePipeState.PipingBytes;
        }
        
        /// <summary>
        /// This is the background thread's body. It polls every 5 ms and acts on the two states it
        /// owns, leaving texture reads to calls queued through DelayedInvokeMarshal.
        /// </summary>
        private void PipeFramesToFFMPEG()
        {
            try
            {
                while (true)
                {
                    if (_currentEncoderStream != null && _currentEncoderStream.BaseStream.CanWrite)
                    {
                        switch (_framePipeState)
                        {
                            case FramePipeState.AcquiredProxyTexture:
                                // The state moves to AcquiringBytes first, so the same frame is
                                // not queued again on the next poll.
                                _framePipeState = FramePipeState.AcquiringBytes;
                                DelayedInvokeMarshal.Instance.Enqueue(GetBytesFromProxyTexture, 0, true);
                                break;
                            case FramePipeState.PipingBytes:
                                // Writes the frame straight to ffmpeg's stdin, which may block
                                // while ffmpeg catches up.
                                _currentEncoderStream.BaseStream.Write(_frameBytes, 0, _frameBytes.Length);
                                _framePipeState = FramePipeState.WaitingForFrame;
                                FramesCaptured++;
                                // Only now is the pipeline idle, so the next pending frame is
                                // requested.
                                DelayedInvokeMarshal.Instance.Enqueue(EncodePendingFrames, 0, true);
                                break;
                        }
                    }

                    // I suppose we don't need to spinlock it at such rates
                    Thread.Sleep(5);
                }
            }
            catch (ThreadAbortException)
            {
                // EndCapture, CloseStreamAndUpload and Dispose stop this thread with Abort, which
                // lands here.
                UnityEngine.Debug.Log("Stopping frame pipe thread.");
                return;
            }
            catch (Exception e)
            {
                // Any other failure ends the capture through OnError, queued through
                // DelayedInvokeMarshal rather than called from this thread.
                UnityEngine.Debug.Log("Exception in frame pipe thread: " + e);
                DelayedInvokeMarshal.Instance.Enqueue(OnError, 0, true);
                return;
            }
        }

        private void OnError()
        {
            // Passing null skips the spec and tears the capture down at once, with no upload.
            EndCapture(null);
            KillstagramController.Instance.OnCaptureError();
        }
        
        public void EndCapture(EncodedReplaySpec replaySpec = null)
        {
            if (!IsCapturing)
            {
                return;
            }

            IsCaptureEnding = true;            
            var recorder = UnityEngine.Object.FindObjectsOfType<ReplayRecorder>().SingleOrDefault(r => r.enabled);
            if (recorder != null)
            {
                recorder.StopRecording();
            }
            else
            {
                UnityEngine.Debug.LogWarning("Attempting to stop a replay wih no enabled ReplayRecorder");
            }
            
            // With a spec, nothing is torn down here. The spec is written and pending frames keep
            // draining until EncodePendingFrames queues CloseStreamAndUpload.
            if (replaySpec != null)
            {
                replaySpec.CaptureFinished = DateTime.Now;
                replaySpec.Path = _currentOutputPath;
                // The spec sits beside the video with the same base name, so X.mp4 gets
                // X.replayspec.
                var specPath = Path.Combine(Path.GetDirectoryName(_currentOutputPath), Path.GetFileNameWithoutExtension(_currentOutputPath) + ".replayspec");
                var json = JsonSerializer.Serialize(replaySpec);
                UnityEngine.Debug.Log("Captured replay : " + json);
                File.WriteAllText(specPath, json);
                DelayedInvokeMarshal.Instance.Enqueue(EncodePendingFrames, 0, true);
                return;
            }

            // Without a spec the capture is abandoned: the thread is aborted, state is cleared and
            // no upload follows.
            if (_framePipingThread != null && _framePipingThread.IsAlive)
            {
                _framePipingThread.Abort();
            }

            if (_currentFfmpegProcess != null)
            {
                _currentFfmpegProcess.Close();
            }
            _currentEncoderStream = null;
            _currentFfmpegProcess = null;
            _currentOutputPath = null;
            FramesCaptured = 0;
            FramesDropped = 0;
            IsCaptureEnding = false;
        }

        /// <summary>
        /// This is the last step of a capture ended with a spec. It stops the thread, closes
        /// ffmpeg's stdin so the file can finish, clears capture state, then asks
        /// KillstagramController to upload.
        /// </summary>
        private void CloseStreamAndUpload()
        {
            // A capture already closed, or torn down, has nothing more to write or upload.
            if (_currentEncoderStream == null)
            {
                return;
            }
            UnityEngine.Debug.Log("Closing capture. Writing file " + _currentOutputPath);
            if (_framePipingThread != null && _framePipingThread.IsAlive)
            {
                _framePipingThread.Abort();
            }
            if (_currentEncoderStream != null)
            {
                _currentEncoderStream.Close();
            }
            if (_currentFfmpegProcess != null)
            {
                // ffmpeg finishes the mp4 after its input ends; the upload must not read it half-written.
                _currentFfmpegProcess.WaitForExit();
                _currentFfmpegProcess.Close();
            }
            _currentEncoderStream = null;
            _currentFfmpegProcess = null;
            _currentOutputPath = null;
            FramesCaptured = 0;
            FramesDropped = 0;
            IsCaptureEnding = false;

            KillstagramController.Instance.UploadCurrentReplayToKillstagram();
        }

        public List<EncodedReplaySpec> GetCompleteReplayList()
        {
            // Looks in the directory part of OutputPathFormat under persistentDataPath, the folder
            // StartNewCapture writes to; a missing folder yields an empty list.
            var folder = Application.persistentDataPath + Path.GetDirectoryName(OutputPathFormat);
            var specs = Directory.Exists(folder) ? Directory.GetFiles(folder, "*.replayspec") : new string[0];
            var replays = new List<EncodedReplaySpec>();
            for (int i = 0; i < specs.Length; i++)
            {
                var path = specs[i];
                try
                {
                    replays.Add(JsonSerializer.Deserialize<EncodedReplaySpec>(File.ReadAllText(path)));
                }
                catch (Exception e)
                {
                    UnityEngine.Debug.Log("Exception reading replay spec file: "+path);
                    UnityEngine.Debug.LogException(e);
                }
            }

            return replays;
        }

        public string GetMostRecentReplayPathForCurrentLevel()
        {
            // Picks the newest spec by CaptureFinished whose level number matches the loaded
            // level, or returns null if there is none.
            var spec = GetCompleteReplayList().Where(s => s.LevelNumber == Application.loadedLevel).OrderByDescending(s => s.CaptureFinished).FirstOrDefault();
            if (spec == null)
            {
                return null;
            }
            return spec.Path;
        }

        /// <summary>
        /// Unlike CloseStreamAndUpload, this does not wait for ffmpeg to exit. It pauses 500 ms
        /// after closing stdin, then closes the handle and aborts the piping thread.
        /// </summary>
        public void Dispose()
        {
            if (_currentEncoderStream != null)
            {
                _currentEncoderStream.Close();
                System.Threading.Thread.Sleep(500);
            }
            if (_currentFfmpegProcess != null)
            {
                _currentFfmpegProcess.Close();
            }
            if (_framePipingThread != null && _framePipingThread.IsAlive)
            {
                _framePipingThread.Abort();
            }
        }
    }
}
