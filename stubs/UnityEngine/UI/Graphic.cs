// Stand-in for the Unity engine: UI Graphic (colour and material stored; nothing is drawn). Not the engine.
namespace UnityEngine.UI
{
    public partial class Graphic : Behaviour
    {
        static Material _defaultMaterial;
        Material _material;

        public Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;
        // a shared default UI material while none is set
        public virtual Material material { get { return _material ?? (_defaultMaterial ??= new Material((Shader)null) { name = "Default UI Material" }); } set { _material = value; } }
    }
}
