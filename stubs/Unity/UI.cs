// Stand-in for Unity's UnityEngine.UI: plain components that hold what the lobby sets; nothing is drawn.
namespace UnityEngine.UI
{
    public class Text : Component { public string text = ""; }

    public class InputField : Component { public string text = ""; }

    public class Button : Component { public bool interactable = true; }

    public class Image : Component { public Sprite sprite; }

    public class ScrollRect : Component
    {
        public RectTransform content;
        public float horizontalNormalizedPosition;
    }
}
