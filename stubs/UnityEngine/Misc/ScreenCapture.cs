// Stand-in for UnityEngine.ScreenCapture: saves the screen as a PNG file (relative paths from the working folder);
// the stand-in's screen draws nothing, so the picture is blank, at the screen's size times superSize.
using System.IO;

namespace UnityEngine
{
    public static class ScreenCapture
    {
        public static void CaptureScreenshot(string filename) { CaptureScreenshot(filename, 1); }
        public static void CaptureScreenshot(string filename, int superSize)
        {
            int scale = System.Math.Max(1, superSize);
            var picture = new Texture2D(Screen.width * scale, Screen.height * scale, TextureFormat.RGB24, false);
            string path = Path.GetFullPath(filename);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, picture.EncodeToPNG());
        }
    }
}
