/*
 * Builds two 160 by 560 single-channel textures from one interleaved byte array. Every even byte
 * goes into alphaTex and every odd byte into luminTex, each stored as a pixel's alpha.
 */
using UnityEngine;

public class AreaTexture
{
    public Texture2D alphaTex;
    public Texture2D luminTex;

    public AreaTexture()
    {
        alphaTex = new Texture2D(160, 560, TextureFormat.Alpha8, false);
        alphaTex.wrapMode = TextureWrapMode.Repeat;
        alphaTex.anisoLevel = 0;
        alphaTex.filterMode = FilterMode.Point;

        luminTex = new Texture2D(160, 560, TextureFormat.Alpha8, false);
        luminTex.wrapMode = TextureWrapMode.Repeat;
        luminTex.anisoLevel = 0;
        luminTex.filterMode = FilterMode.Point;

        // 89600 is 160 times 560, so the loop visits each pixel once in row order. For example, i
        // = 161 gives x = 1, y = 1 and reads bytes 322 and 323.
        for (int i = 0; i < 89600; i++)
        {
            int x = i % 160;
            int y = i / 160;
            float alpha = areaTexBytes[2 * i] / 255f;
            float lumin = areaTexBytes[2 * i + 1] / 255f;

            alphaTex.SetPixel(x, y, new Color(0f, 0f, 0f, alpha));
            luminTex.SetPixel(x, y, new Color(0f, 0f, 0f, lumin));
        }

        alphaTex.Apply();
        luminTex.Apply();
    }

    // The area texture's bytes (160 x 560 pairs of alpha and luminance) are not in the source: a blank placeholder of that size.
    private static readonly byte[] areaTexBytes = new byte[2 * 89600];
}
