// Stand-ins for UnityEngine.Graphics, Gizmos and ScreenCapture. Nothing is drawn: a blit copies the source's pixels into
// the target (the screen, where nothing is drawn, reads as black), and a screenshot is a black picture of the screen's size.
using System.IO;

namespace UnityEngine
{
    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest) { Blit(source, dest, null); }
        // A material's shader cannot run here: the material is given the source as _MainTex and the pixels are copied as they are.
        public static void Blit(Texture source, RenderTexture dest, Material mat)
        {
            mat?.SetTexture("_MainTex", source);
            dest?.Resample(source, Color.black);
        }
        public static void DrawTexture(Rect screenRect, Texture texture, Material mat) { }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawIcon(Vector3 center, string name) { }
    }

    public static class ScreenCapture
    {
        public static void CaptureScreenshot(string filename) { CaptureScreenshot(filename, 1); }
        public static void CaptureScreenshot(string filename, int superSize)
        {
            int k = System.Math.Max(1, superSize);
            string dir = Path.GetDirectoryName(Path.GetFullPath(filename));
            Directory.CreateDirectory(dir);
            var frame = new Texture2D(Screen.width * k, Screen.height * k);
            frame.Fill(Color.black);
            File.WriteAllBytes(filename, frame.EncodeToPNG());
        }
    }
}
