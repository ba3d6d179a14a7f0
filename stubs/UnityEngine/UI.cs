// Stand-in for the Unity engine: UI elements hold plain values the start can print.
namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        /// <summary>Where the element lies on the screen, in pixels (stand-in for its RectTransform).</summary>
        public Rect screenRect;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic { }

    public class InputField : Behaviour
    {
        public string text = "";
    }
}
