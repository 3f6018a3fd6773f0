// Stand-in for the Unity engine's UI components (UnityEngine.UI): state only, no drawing.
namespace UnityEngine.UI {
    public class Text : Component {
        public string text = string.Empty;
    }

    public class Image : Component {
        public float fillAmount = 1f;
        public Color color = new Color(1f, 1f, 1f, 1f);
        public Sprite sprite;
    }
}
