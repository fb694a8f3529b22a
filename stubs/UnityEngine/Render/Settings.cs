// Stand-ins for UnityEngine.RenderSettings, QualitySettings and SystemInfo: the scene's and the player's rendering settings
// as plain state, and what this machine reports about itself.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class RenderSettings
    {
        public static bool fog { get; set; }
    }

    public static class QualitySettings
    {
        static int level = 5;

        public static string[] names { get; } = { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };
        public static int GetQualityLevel() { return level; }
        public static void SetQualityLevel(int index) { level = Mathf.Clamp(index, 0, names.Length - 1); }
        public static int vSyncCount { get; set; } = 1;
        public static float shadowDistance { get; set; } = 150f;
    }

    public static class SystemInfo
    {
        // A hash of this machine's id (or its name where there is none): the same on every run here.
        public static string deviceUniqueIdentifier
        {
            get
            {
                string id = File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;
                using (var sha = SHA1.Create())
                    return BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(id))).Replace("-", "").ToLowerInvariant();
            }
        }
        public static string operatingSystem { get { return Environment.OSVersion.VersionString + (Environment.Is64BitOperatingSystem ? " 64bit" : ""); } }
        // Nothing draws here: the engine names a player without graphics this way.
        public static string graphicsDeviceVersion { get { return "Null Device"; } }
    }
}
