// Stand-in for Unity's legacy GUI elements, GUIText and GUITexture (no engine here): they keep what is set.
namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperLeft,
        UpperCenter,
        UpperRight,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
        LowerLeft,
        LowerCenter,
        LowerRight
    }

    public class GUIElement : Behaviour
    {
    }

    public class GUIText : GUIElement
    {
        public string text { get; set; }
        public Color color { get; set; } = Color.white;
        public Vector2 pixelOffset { get; set; }
        public int fontSize { get; set; }
        public float tabSize { get; set; } = 4f;
        public TextAnchor alignment { get; set; } = TextAnchor.UpperLeft;
    }

    public class GUITexture : GUIElement
    {
        public Rect pixelInset { get; set; }
    }
}
