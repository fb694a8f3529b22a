// Stand-in for UnityEngine.RenderTexture: a texture cameras and Graphics.Blit write into; nothing draws, so it holds
// what is blitted into it or the camera's clear colour.
namespace UnityEngine
{
    public class RenderTexture : Texture
    {
        RenderTexture() : this(256, 256, 24) { }
        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            w = width; h = height;
            this.format = format;
        }

        public static RenderTexture active { get; set; }
        public RenderTextureFormat format { get; set; }

        // Frees the pixels; the texture reads blank afterwards.
        public void Release() { Fill(Color.clear); }
    }

    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Shadowmap = 3, RGB565 = 4, ARGB4444 = 5, ARGB1555 = 6, Default = 7, ARGB2101010 = 8, DefaultHDR = 9, ARGBFloat = 11, RGFloat = 12, RGHalf = 13, RFloat = 14, RHalf = 15, R8 = 16 }
}
