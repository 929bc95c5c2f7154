// Stand-in for the Unity engine: UI RawImage (texture stored). Not the engine.
namespace UnityEngine.UI
{
    public partial class RawImage : Graphic
    {
        public Texture texture { get; set; }
    }
}
