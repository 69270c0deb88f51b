// Stand-in for Unity's uGUI pieces: RectTransform, Text, RawImage and the screen-point test (no engine here).
namespace UnityEngine
{
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }
    }

    public static class RectTransformUtility
    {
        // The rectangle is sizeDelta around the transform's position, x and y read as screen pixels;
        // the camera is not used.
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            Vector3 centre = rect.position;
            Vector2 half = rect.sizeDelta * 0.5f;
            return screenPoint.x >= centre.x - half.x && screenPoint.x <= centre.x + half.x
                && screenPoint.y >= centre.y - half.y && screenPoint.y <= centre.y + half.y;
        }
    }
}

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UnityEngine.EventSystems.UIBehaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
        public TextAnchor alignment { get; set; } = TextAnchor.UpperLeft;
    }

    public class RawImage : Graphic
    {
        public Texture texture { get; set; }
    }
}
