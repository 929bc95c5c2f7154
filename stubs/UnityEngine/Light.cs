// Stand-in for the Unity engine: Light (stored settings; nothing is lit). Not the engine.
namespace UnityEngine
{
    public partial class Light : Behaviour
    {
        public LightShadows shadows { get; set; }
    }
}
