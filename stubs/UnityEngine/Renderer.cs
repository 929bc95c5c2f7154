// Stand-in for the Unity engine: Renderer (stored settings; nothing is drawn). Not the engine.
namespace UnityEngine
{
    public partial class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        Material[] _mats = new Material[1];
        bool _instanced;
        // the renderer's own material; an empty one until something is set
        public Material material { get { if (_mats.Length == 0) _mats = new Material[1]; return _mats[0] ?? (_mats[0] = new Material((Shader)null)); } set { sharedMaterial = value; } }
        public Material sharedMaterial { get { return _mats.Length > 0 ? _mats[0] : null; } set { _mats = new[] { value }; _instanced = false; } }
        public Material[] sharedMaterials { get { return (Material[])_mats.Clone(); } set { _mats = (Material[])value.Clone(); _instanced = false; } }
        // the first read makes this renderer's own copies of its shared materials, as the engine does
        public Material[] materials
        {
            get
            {
                if (!_instanced)
                    for (int i = 0; i < _mats.Length; i++) if (_mats[i] != null) _mats[i] = new Material(_mats[i]);
                _instanced = true;
                return (Material[])_mats.Clone();
            }
            set { _mats = (Material[])value.Clone(); _instanced = true; }
        }
        public Bounds bounds { get; set; }
        public int lightmapIndex { get; set; } = -1;
        public bool useLightProbes { get; set; } = true;
        public Vector4 lightmapScaleOffset { get; set; } = new Vector4(1f, 1f, 0f, 0f);
    }
}
