// Stand-ins for UnityEngine.UI's components: Graphic (Text, Image, RawImage) and Toggle. Nothing is drawn; they keep their state.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public Color color { get; set; } = Color.white;
        public Material material { get; set; }
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    public class Image : Graphic { }

    public class RawImage : Graphic { }

    public class Toggle : UIBehaviour
    {
        public bool isOn { get; set; }
    }
}
