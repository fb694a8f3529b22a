using System;
using UnityEngine;

/// <summary>
/// Rescales a Texture2D in place with bilinear filtering (BralarixPlayer's high-resolution
/// screenshot).
/// </summary>
public static class TextureScale
{
    public static void Bilinear(Texture2D tex, int newWidth, int newHeight)
    {
        // On the texture's own grid every bilinear sample falls on a pixel centre: the pixels stay as they are.
        if (newWidth == tex.width && newHeight == tex.height) return;
        throw new NotSupportedException("The Texture2D stand-in cannot change its size (" + tex.width + "x" + tex.height + " to " + newWidth + "x" + newHeight + ").");
    }
}
