/*
 * Renders a fixed grid of characters as a full-screen image effect. Init picks a font description
 * and texture by the current language and parses the description into Charset, which maps each
 * character to the normalized UV of its glyph. It then creates four small point-filtered textures,
 * binds them to the material and allocates a Framebuffer. Callers write cells through
 * FrameBuffer[x, y], and each Char or BGChar write also looks up the glyph UV into the coords
 * arrays. Every Update, DrawBuffer uploads the four arrays into the textures, and OnRenderImage
 * blits the camera image through the material with the per-cell screen size.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System.Xml.Linq;

public class AsciiText : MonoBehaviour
{
    /// <summary>
    /// Keyed through CharComparer, which hashes a char by its code value; the Pixel setters read
    /// this map, so FontInit must fill it before any cell is written.
    /// </summary>
    public Dictionary<char, Vector2> Charset = new Dictionary<char, Vector2>(new CharComparer());
    public TextAsset FontDescriptionNorm;
    public Texture2D FontTextureNorm;
    public TextAsset FontDescriptionChn;
    public Texture2D FontTextureChn;
    public TextAsset FontDescriptionKrn;
    public Texture2D FontTextureKrn;

    [Header("Active Texture")]
    public TextAsset FontDescriptionActive;
    public Texture2D FontTextureActive;
    /// <summary>
    /// Set only by FontInit and read by MaterialInit, so FontInit has to run first.
    /// </summary>
    private Vector2 CharSize;

    public int ScreenWidth = 80;
    public int ScreenHeight = 24;
    public Texture2D CharCoordsTexture;
    public Texture2D BGCharCoordsTexture;
    public Texture2D ForegroundColorTexture;
    public Texture2D BackgroundColorTexture;
    public Shader Shader;
    private Material material;
    /// <summary>
    /// Created lazily on first read from Shader and hidden from the hierarchy and from scene
    /// saving; while Shader is unassigned it stays null, and OnRenderImage then copies the image
    /// through unchanged.
    /// </summary>
    public Material Material
    {
        get
        {
            if (material == null && Shader != null)
            {
                this.material = new Material(Shader);
                this.material.hideFlags = HideFlags.HideAndDontSave;
            }
            return material;
        }
    }

    public Framebuffer FrameBuffer;



    void Awake()
    {
        // Set in Awake so other components can reach this instance from their own Start, before
        // Init has run.
        Instance = this;
    }

    // Use this for initialization
    void Start()
    {
        Init();

    }

    protected virtual void Init()
    {
        // CHS and CHT share the Chn font, KRN uses the Krn font, and every other language falls
        // back to the Norm font.
        bool ChnConditon = Settings.Instance.CurrentLanguage == LocalizationLanguageSelector.AvailableLanguage.CHS || Settings.Instance.CurrentLanguage == LocalizationLanguageSelector.AvailableLanguage.CHT;
        bool KrnCondition = Settings.Instance.CurrentLanguage == LocalizationLanguageSelector.AvailableLanguage.KRN;
        if (ChnConditon)
        {
            FontDescriptionActive = FontDescriptionChn;
            FontTextureActive = FontTextureChn;
        }
        else if (KrnCondition)
        {
            FontDescriptionActive = FontDescriptionKrn;
            FontTextureActive = FontTextureKrn;
        }
        else
        {
            FontDescriptionActive = FontDescriptionNorm;
            FontTextureActive = FontTextureNorm;
        }
        // Order matters: FontInit fills CharSize before MaterialInit reads it, and the textures
        // must exist before MaterialInit binds them, because the material holds the texture
        // objects passed to it.
        FontInit(FontDescriptionActive.text, Charset, FontTextureActive, out CharSize);
        TextureInit(ref CharCoordsTexture, TextureFormat.RGHalf);
        TextureInit(ref BGCharCoordsTexture, TextureFormat.RGHalf);
        TextureInit(ref ForegroundColorTexture, TextureFormat.RGBA32);
        TextureInit(ref BackgroundColorTexture, TextureFormat.RGBA32);
        MaterialInit();
        FrameBufferInit();
    }

    void Update()
    {
        DrawBuffer();
    }

    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        if (Material == null)
        {
            Graphics.Blit(source, destination);
            return;
        }

        // Screen pixels per cell; for example, a 1920x1080 screen over the default 80x24 grid
        // gives 24 by 45.
        Material.SetFloat("_CharWidthOnScreen", (float)Screen.width / (float)ScreenWidth);
        Material.SetFloat("_CharHeightOnScreen", (float)Screen.height / (float)ScreenHeight);

        Graphics.Blit(source, destination, Material);
    }

    protected virtual void FrameBufferInit()
    {
        FrameBuffer = new Framebuffer();
        FrameBuffer.Init(ScreenWidth, ScreenHeight, this);
    }

    /// <summary>
    /// Each array is uploaded as a Width x Height block at the origin and applied once per frame,
    /// whether or not any cell changed.
    /// </summary>
    protected void DrawBuffer()
    {
        if (FrameBuffer != null)
        {
            CharCoordsTexture.SetPixels(0, 0, FrameBuffer.Width, FrameBuffer.Height, FrameBuffer.CharCoords);
            CharCoordsTexture.Apply();
            ForegroundColorTexture.SetPixels(0, 0, FrameBuffer.Width, FrameBuffer.Height, FrameBuffer.CharColor);
            ForegroundColorTexture.Apply();
            BGCharCoordsTexture.SetPixels(0, 0, FrameBuffer.Width, FrameBuffer.Height, FrameBuffer.BGCharCoords);
            BGCharCoordsTexture.Apply();
            BackgroundColorTexture.SetPixels(0, 0, FrameBuffer.Width, FrameBuffer.Height, FrameBuffer.BGCharColor);
            BackgroundColorTexture.Apply();
        }

    }

    protected virtual void FontInit(string text, Dictionary<char, Vector2> charset, Texture2D fontTex, out Vector2 SizeVec)
    {
        // Desc file seems to be XML, so we parse it like XML, ghetto
        var doc = XDocument.Parse(text);

        var descendants = doc.Descendants("char").ToList();
        float textureWidth = fontTex.width;
        float textureHeight = fontTex.height;

        for (int i = 0; i < descendants.Count; i++)
        {
            var c = descendants[i];
            int charCoordX = 0, charCoordY = 0, charCoordW = 0, charCoordH = 0, charCode = 0;
            // A missing attribute throws on .Value, and an unparsable one leaves its value at 0.
            int.TryParse(c.Attribute("x").Value, out charCoordX);
            int.TryParse(c.Attribute("y").Value, out charCoordY);
            int.TryParse(c.Attribute("width").Value, out charCoordW);
            int.TryParse(c.Attribute("height").Value, out charCoordH);
            int.TryParse(c.Attribute("id").Value, out charCode);

            // The cast keeps only the low 16 bits, so ids above 65535 wrap; for example, 65601
            // becomes 65.
            char charCodeChar = (char)charCode;

            // When ids repeat, the first entry wins.
            if (!charset.ContainsKey(charCodeChar))
            {
                // Stores the glyph's pixel position as a fraction of the texture size; for
                // example, x=256 on a 512-wide texture gives 0.5.
                charset.Add(charCodeChar, new Vector2(charCoordX / textureWidth, charCoordY / textureHeight));
            }
        }

        // The cell size is fixed here and does not depend on the parsed description.
        int charWidth = 18;
        int charHeight = 37;

        SizeVec = new Vector2(charWidth, charHeight);
    }

    protected virtual void MaterialInit()
    {
        Material.SetFloat("_ScreenWidth", (float)(ScreenWidth));
        Material.SetFloat("_ScreenHeight", (float)(ScreenHeight));

        Material.SetTexture("_FontTexture", FontTextureActive);
        Material.SetTexture("_CoordsTexture", CharCoordsTexture);
        Material.SetTexture("_BGCoordsTexture", BGCharCoordsTexture);
        Material.SetTexture("_ForegroundColorTexture", ForegroundColorTexture);
        Material.SetTexture("_BackgroundColorTexture", BackgroundColorTexture);

        Material.SetFloat("_CharWidth", CharSize.x);
        Material.SetFloat("_CharHeight", CharSize.y);

        Material.SetFloat("_FontTexWidth", (float)FontTextureActive.width);
        Material.SetFloat("_FontTexHeight", (float)FontTextureActive.height);
    }

    protected virtual void TextureInit(ref Texture2D texture, TextureFormat textureFormat)
    {
        // One texel larger than the grid in each direction; DrawBuffer writes only the Width x
        // Height block from the origin, so it never writes the extra row and column.
        texture = new Texture2D(ScreenWidth + 1, ScreenHeight + 1, textureFormat, false);

        // Point filtering and clamping make each texel read back as one cell's exact value,
        // without blending with its neighbours.
        texture.filterMode = FilterMode.Point;
        texture.wrapMode = TextureWrapMode.Clamp;

        texture.Apply();
    }

    /// <summary>
    /// Throws KeyNotFoundException for a character the font does not define.
    /// </summary>
    protected Vector2 GetCharCoords(char c)
    {
        return Charset[c];
    }

    public class CharComparer : IEqualityComparer<char>
    {
        public bool Equals(char x, char y)
        {
            return x == y;
        }

        public int GetHashCode(char obj)
        {
            return (int)obj;
        }
    }
    /// <summary>
    /// Parallel arrays with one entry per cell, laid out row by row; the coords arrays hold glyph
    /// UVs in the red and green channels for the RGHalf textures.
    /// </summary>
    public class Framebuffer
    {
        public int Width;
        public int Height;
        public char[] Char;
        public Color[] CharCoords;
        public Color[] CharColor;
        public char[] BGChar;
        public Color[] BGCharCoords;
        public Color[] BGCharColor;

        Pixel pixelProxy = new Pixel();
        AsciiText controller;
        public void Init(int width, int height, AsciiText c)
        {
            Width = width;
            Height = height;
            var cellCount = width * height;
            Char = new char[cellCount];
            BGChar = new char[cellCount];
            CharCoords = new Color[cellCount];
            CharColor = new Color[cellCount];
            BGCharCoords = new Color[cellCount];
            BGCharColor = new Color[cellCount];
            pixelProxy.Init(this);
            controller = c;
        }
        /// <summary>
        /// Returns one shared Pixel moved to index x + y * Width (on an 80-wide grid, (3, 2) is
        /// 163). A Pixel you hold moves with every later indexer call, so finish reading or writing
        /// through it before indexing again. Coordinates are not checked against Width or Height.
        /// </summary>
        public Pixel this[int x, int y]
        {
            get
            {
                pixelProxy.index = x + y * Width;
                return pixelProxy;
            }
        }
        public class Pixel
        {
            private Framebuffer framebuffer;

            public char Char
            {
                get
                {
                    return framebuffer.Char[index];
                }
                set
                {
                    framebuffer.Char[index] = value;
                    Vector2 charCoords = Vector2.zero;
                    // A character missing from Charset leaves charCoords at zero, so the cell
                    // samples the glyph at UV (0, 0).
                    framebuffer.controller.Charset.TryGetValue(value, out charCoords);
                    framebuffer.CharCoords[index].r = charCoords.x;
                    framebuffer.CharCoords[index].g = charCoords.y;
                }
            }

            public Color ForegroundColor
            {
                get
                {
                    return framebuffer.CharColor[index];
                }
                set
                {
                    framebuffer.CharColor[index] = value;
                }
            }

            public char BGChar
            {
                get
                {
                    return framebuffer.BGChar[index];
                }
                set
                {
                    framebuffer.BGChar[index] = value;
                    // Unlike Char, this indexes Charset directly and throws for a character the
                    // font does not define.
                    Vector2 charCoords = framebuffer.controller.Charset[value];
                    framebuffer.BGCharCoords[index].r = charCoords.x;
                    framebuffer.BGCharCoords[index].g = charCoords.y;
                }
            }

            public Color BackgroundColor
            {
                get
                {
                    return framebuffer.BGCharColor[index];
                }
                set
                {
                    framebuffer.BGCharColor[index] = value;
                }
            }
            public void Init(Framebuffer fb)
            {
                framebuffer = fb;
            }
            /// <summary>
            /// Stays -1 until the Framebuffer indexer sets it.
            /// </summary>
            public int index = -1;
        }
    }

    public static AsciiText Instance;
}
