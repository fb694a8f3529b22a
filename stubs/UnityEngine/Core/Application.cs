// Stand-in for UnityEngine.Application: paths on this machine, the player's settings, and the old level-loading calls.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        // The save folder: PERSISTENT_DATA_PATH where it is set, else a per-user folder.
        public static string persistentDataPath
        {
            get
            {
                string p = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(p)) p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "piOS");
                Directory.CreateDirectory(p);
                return p;
            }
        }
        public static string dataPath { get { return AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\'); } }
        public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }
        public static bool isPlaying { get { return true; } }
        public static bool isEditor { get { return false; } }
        public static int targetFrameRate { get; set; } = -1;
        public static ThreadPriority backgroundLoadingPriority { get; set; }
        /// <summary>
        /// Fixed here whatever the connection, as platform below is fixed to LinuxPlayer; Unity
        /// reports the actual network state and platform.
        /// </summary>
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static bool quitRequested { get; private set; }

        public static string loadedLevelName { get { return SceneManagement.SceneManager.GetActiveScene().name; } }
        public static int loadedLevel { get { return SceneManagement.SceneManager.GetActiveScene().buildIndex; } }
        public static void LoadLevel(string name) { SceneManagement.SceneManager.LoadScene(name); }
        public static void LoadLevel(int index) { SceneManagement.SceneManager.LoadScene(index); }

        // Links are not opened on this machine: the log records them.
        public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
        /// <summary>
        /// Only raises quitRequested, a flag Unity's Application lacks; Unity's Quit shuts the
        /// player down.
        /// </summary>
        public static void Quit() { quitRequested = true; }
    }

    public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, LinuxPlayer = 13, LinuxEditor = 16, PS4 = 25, XboxOne = 27, WSAPlayerX64 = 19, Switch = 32 }
}
