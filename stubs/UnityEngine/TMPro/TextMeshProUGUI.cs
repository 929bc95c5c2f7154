// Stand-in for TextMeshPro: TextMeshProUGUI (text stored; preferred size from the characters and font size). Not the engine.
using System.Linq;
using UnityEngine.UI;

namespace TMPro
{
    public partial class TextMeshProUGUI : Graphic
    {
        public string text { get; set; } = "";
        public float fontSize { get; set; } = 36f;
        // every character half the font size wide, every line one font size high
        public float preferredWidth => (text ?? "").Split('\n').Max(l => l.Length) * fontSize * 0.5f;
        public float preferredHeight => string.IsNullOrEmpty(text) ? 0f : text.Split('\n').Length * fontSize;
    }
}
