// Stand-in for the Unity engine: RenderTexture (size stored; nothing is rendered into it). Not the engine.
namespace UnityEngine
{
    public partial class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }

        public void Release() { }
    }
}
