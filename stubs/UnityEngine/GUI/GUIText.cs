// Stand-ins for the engine's text components and fonts: GUIText (legacy screen text), TextMesh (3D text) and Font.
// Nothing is drawn; they keep what is set, and GUIText measures its text for GetScreenRect.
namespace UnityEngine
{
    public class GUIText : Behaviour
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
        public Font font { get; set; }
        public int fontSize { get; set; }
        public TextAnchor anchor { get; set; }
        public TextAlignment alignment { get; set; }

        // The pixels the text covers: placed at the object's viewport position and aligned by its anchor.
        public Rect GetScreenRect()
        {
            Vector2 size = TextMetrics.Measure(text, fontSize);
            Vector3 p = transform.position;
            int a = (int)anchor;
            float x = p.x * Screen.width - size.x * (a % 3) * 0.5f;
            float y = p.y * Screen.height - size.y * (2 - a / 3) * 0.5f;
            return new Rect(x, y, size.x, size.y);
        }
    }

    [RequireComponent(typeof(MeshRenderer))]
    public class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
        public Font font { get; set; }
        public int fontSize { get; set; }
        public float characterSize { get; set; } = 1f;
        public TextAnchor anchor { get; set; }
        public TextAlignment alignment { get; set; }
    }

    public class Font : Object
    {
        public Font() { }
        public Material material { get; set; }
    }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum TextAlignment { Left, Center, Right }
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
}
