using UnityEngine;

/// <summary>
/// Bakes the overlay's text into a texture so any material can draw it. The engine stand-in draws
/// no text, so the baked texture is a single pixel of the text's colour.
/// </summary>
public static class GUITextToTexture
{
    public static Texture2D Render(Color color)
    {
        var texture = new Texture2D(1, 1);
        texture.SetPixel(0, 0, color);
        texture.Apply();
        return texture;
    }
}
