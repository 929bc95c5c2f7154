// Stand-in for the Unity engine: Renderer (stored settings; nothing is drawn). Not the engine.
namespace UnityEngine
{
    public partial class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        Material _material;
        // the renderer's own material; an empty one until something is set
        public Material material { get { return _material ?? (_material = new Material((Shader)null)); } set { _material = value; } }
        public Bounds bounds { get; set; }
        public int lightmapIndex { get; set; } = -1;
        public Vector4 lightmapScaleOffset { get; set; } = new Vector4(1f, 1f, 0f, 0f);
    }
}
