// Stand-in for the engine's PNG encoder behind Texture2D.EncodeToPNG and ScreenCapture: a texture's pixels as a PNG
// file's bytes (8-bit RGBA, no row filter, zlib via DeflateStream with its adler32, chunk crc32).
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    static class Png
    {
        static readonly uint[] crcTable = new uint[256];

        static Png()
        {
            for (uint n = 0; n < 256; n++)
            {
                uint c = n;
                for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                crcTable[n] = c;
            }
        }

        // Textures keep their rows bottom first; a PNG lists them top first.
        internal static byte[] Encode(Texture t)
        {
            int width = t.w, height = t.h;
            var header = new byte[13];
            Put(header, 0, (uint)width); Put(header, 4, (uint)height);
            // Every texture is written as 8-bit RGBA (colour type 6). Unity's encoder leaves out
            // the alpha channel for a format without one, such as RGB24.
            header[8] = 8; header[9] = 6;

            var z = new MemoryStream();
            z.WriteByte(0x78); z.WriteByte(0x9C);
            uint a = 1, b = 0;
            var row = new byte[width * 4 + 1];
            using (var d = new DeflateStream(z, CompressionMode.Compress, true))
                for (int y = height - 1; y >= 0; y--)
                {
                    for (int x = 0; x < width; x++)
                    {
                        Color32 c = t.px == null ? t.fill : t.px[y * width + x];
                        row[x * 4 + 1] = c.r; row[x * 4 + 2] = c.g; row[x * 4 + 3] = c.b; row[x * 4 + 4] = c.a;
                    }
                    foreach (byte v in row) { a = (a + v) % 65521; b = (b + a) % 65521; }
                    d.Write(row, 0, row.Length);
                }
            var sum = new byte[4];
            Put(sum, 0, (b << 16) | a);
            z.Write(sum, 0, 4);

            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", z.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            var buf = new byte[data.Length + 12];
            Put(buf, 0, (uint)data.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, buf, 4);
            data.CopyTo(buf, 8);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < data.Length + 8; i++) crc = crcTable[(crc ^ buf[i]) & 0xFF] ^ (crc >> 8);
            Put(buf, data.Length + 8, crc ^ 0xFFFFFFFF);
            s.Write(buf, 0, buf.Length);
        }

        static void Put(byte[] b, int at, uint v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }
    }
}
