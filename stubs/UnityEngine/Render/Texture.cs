// Stand-in for UnityEngine.Texture and Texture2D: a width x height grid of pixels (row 0 at the bottom) kept in memory;
// until a pixel is written the grid is one fill colour, so large blank textures cost nothing.
using System;

namespace UnityEngine
{
    public class Texture : Object
    {
        internal int w, h;
        internal Color[] px;
        internal Color fill;

        internal Texture() { }

        public int width { get { return w; } }
        public int height { get { return h; } }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; }
        public int anisoLevel { get; set; } = 1;

        internal Color Pixel(int x, int y)
        {
            if (w == 0 || h == 0) return fill;
            if (wrapMode == TextureWrapMode.Repeat) { x = ((x % w) + w) % w; y = ((y % h) + h) % h; }
            else { x = Mathf.Clamp(x, 0, w - 1); y = Mathf.Clamp(y, 0, h - 1); }
            return px == null ? fill : px[y * w + x];
        }

        internal Color[] Pixels()
        {
            if (px == null) { px = new Color[w * h]; for (int i = 0; i < px.Length; i++) px[i] = fill; }
            return px;
        }

        internal void Fill(Color c) { px = null; fill = c; }

        // Copies the block (sx, sy, bw, bh) of src to (dx, dy) here; pixels outside src read as blank.
        internal void CopyFrom(Texture src, int sx, int sy, int bw, int bh, int dx, int dy, Color blank)
        {
            if (dx == 0 && dy == 0 && bw >= w && bh >= h && (src == null || src.px == null))
            {
                Fill(src == null || sx < 0 || sy < 0 || sx + w > src.w || sy + h > src.h ? blank : src.fill);
                return;
            }
            Color[] dst = Pixels();
            for (int y = 0; y < bh; y++)
                for (int x = 0; x < bw; x++)
                {
                    int tx = dx + x, ty = dy + y, fx = sx + x, fy = sy + y;
                    if (tx < 0 || ty < 0 || tx >= w || ty >= h) continue;
                    bool inside = src != null && fx >= 0 && fy >= 0 && fx < src.w && fy < src.h;
                    dst[ty * w + tx] = inside ? (src.px == null ? src.fill : src.px[fy * src.w + fx]) : blank;
                }
        }

        // Scales src's pixels (nearest) over this whole texture; no source reads as blank.
        internal void Resample(Texture src, Color blank)
        {
            if (src == null || src.px == null) { Fill(src == null ? blank : src.fill); return; }
            Color[] dst = Pixels();
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                    dst[y * w + x] = src.px[(y * src.h / h) * src.w + x * src.w / w];
        }

        protected internal override Object CloneObject()
        {
            var t = (Texture)base.CloneObject();
            if (px != null) t.px = (Color[])px.Clone();
            return t;
        }
    }

    public sealed class Texture2D : Texture
    {
        Texture2D() : this(2, 2) { }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        /// <summary>
        /// The format and mipChain arguments are ignored, and pixels are kept as full Color values.
        /// A value set on an RGBA32 texture therefore reads back unrounded and unclamped, whereas
        /// Unity stores it in the format, 8 bits a channel.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            w = width; h = height;
        }

        public Color GetPixel(int x, int y) { return Pixel(x, y); }
        public Color32[] GetPixels32() { return Array.ConvertAll(Pixels(), c => (Color32)c); }
        public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < w && y < h) Pixels()[y * w + x] = c; }
        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            if (colors.Length < blockWidth * blockHeight) throw new ArgumentException("Array size must be at least width*height");
            Color[] dst = Pixels();
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++)
                    if (x + i < w && y + j < h) dst[(y + j) * w + x + i] = colors[j * blockWidth + i];
        }
        /// <summary>
        /// This does nothing here. In Unity it uploads the pixels to the GPU, and the values that
        /// GetPixel returns are the same either way.
        /// </summary>
        public void Apply() { }

        // Reads from RenderTexture.active; with none active it reads the screen, where nothing is drawn: a black frame.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            RenderTexture rt = RenderTexture.active;
            int sw = rt != null ? rt.width : Screen.width, sh = rt != null ? rt.height : Screen.height;
            int x0 = (int)source.x, y0 = (int)source.y, bw = (int)source.width, bh = (int)source.height;
            if (x0 < 0 || y0 < 0 || x0 + bw > sw || y0 + bh > sh) Debug.LogError("Trying to read pixel out of bounds");
            CopyFrom(rt, x0, y0, bw, bh, destX, destY, Color.black);
        }

        public byte[] EncodeToPNG() { return Png.Encode(this); }
    }

    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, R16 = 9, DXT1 = 10, DXT5 = 12, RGBA4444 = 13, BGRA32 = 14, RHalf = 15, RGHalf = 16, RGBAHalf = 17, RFloat = 18, RGFloat = 19, RGBAFloat = 20 }
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp }
}
