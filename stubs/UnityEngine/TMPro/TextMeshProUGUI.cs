// Stand-in for TextMeshPro: TextMeshProUGUI (text stored; preferred size from the characters and font size). Not TextMeshPro.
using UnityEngine.UI;

namespace TMPro
{
    public partial class TextMeshProUGUI : Graphic
    {
        public string text { get; set; } = "";
        public float fontSize { get; set; } = 36f;
        public float preferredWidth => Text.PreferredWidth(text, fontSize);
        public float preferredHeight => Text.PreferredHeight(text, fontSize);
    }
}
