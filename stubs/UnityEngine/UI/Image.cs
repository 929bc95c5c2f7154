// Stand-in for the Unity engine: UI Image (sprite stored). Not the engine.
namespace UnityEngine.UI
{
    public partial class Image : Graphic
    {
        public Sprite sprite { get; set; }
        public float preferredWidth => sprite != null ? sprite.rect.width : 0f;
        public float preferredHeight => sprite != null ? sprite.rect.height : 0f;
    }
}
