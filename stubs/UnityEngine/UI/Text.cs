// Stand-in for the Unity engine: UI Text (text and style stored). Not the engine.
using System.Linq;

namespace UnityEngine.UI
{
    public partial class Text : Graphic
    {
        public string text { get; set; } = "";
        public int fontSize { get; set; } = 14;
        public FontStyle fontStyle { get; set; }
        public TextAnchor alignment { get; set; }
        public Font font { get; set; }
        public float preferredWidth => PreferredWidth(text, fontSize);
        public float preferredHeight => PreferredHeight(text, fontSize);

        // every character half the font size wide, every line one font size high (TextMeshProUGUI measures alike)
        internal static float PreferredWidth(string text, float fontSize) { return (text ?? "").Split('\n').Max(l => l.Length) * fontSize * 0.5f; }
        internal static float PreferredHeight(string text, float fontSize) { return string.IsNullOrEmpty(text) ? 0f : text.Split('\n').Length * fontSize; }
    }
}
