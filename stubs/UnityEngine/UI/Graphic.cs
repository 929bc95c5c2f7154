// Stand-in for the Unity engine: UI Graphic (colour and material stored; nothing is drawn). Not the engine.
namespace UnityEngine.UI
{
    public partial class Graphic : Behaviour
    {
        static Material _defaultMaterial;
        Material _material;

        // the engine's shared default UI material, used while none is set
        public static Material defaultGraphicMaterial => _defaultMaterial ?? (_defaultMaterial = new Material((Shader)null) { name = "Default UI Material" });

        public Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;
        public virtual Material material { get { return _material ?? defaultGraphicMaterial; } set { _material = value; } }
    }
}
