// Stand-in for the Unity engine: Texture (size and sampling settings stored). Not the engine.
namespace UnityEngine
{
    public enum FilterMode { Point, Bilinear, Trilinear }

    public partial class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
    }
}
