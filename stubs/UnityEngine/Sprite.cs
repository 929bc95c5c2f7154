// Stand-in for the Unity engine: Sprite (a rect of a texture). Not the engine.
namespace UnityEngine
{
    public partial class Sprite : Object
    {
        public Rect rect { get; private set; }

        internal Sprite(string name, Rect rect)
        {
            this.name = name;
            this.rect = rect;
        }
    }
}
