// Stand-in for the Unity engine: Material (shader and properties stored). Not the engine.
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Material : Object
    {
        Dictionary<string, object> _props = new Dictionary<string, object>();

        public Material(Shader shader) { this.shader = shader; }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            renderQueue = source.renderQueue;
            _props = new Dictionary<string, object>(source._props);
        }

        public Shader shader { get; set; }
        public int renderQueue { get; set; } = 2000;
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

        /// <summary>
        /// True only after a Set call for that name in this stub, whereas Unity's HasProperty
        /// reports whether the material's shader declares the property.
        /// </summary>
        public bool HasProperty(string name) { return _props.ContainsKey(name); }
        public void SetColor(string name, Color value) { _props[name] = value; }
        public Color GetColor(string name) { return _props.TryGetValue(name, out var v) && v is Color c ? c : Color.white; }
        public void SetFloat(string name, float value) { _props[name] = value; }
        public float GetFloat(string name) { return _props.TryGetValue(name, out var v) && v is float f ? f : 0f; }
        public void SetTexture(string name, Texture value) { _props[name] = value; }
        public Texture GetTexture(string name) { return _props.TryGetValue(name, out var v) ? v as Texture : null; }

        protected internal override Object CloneAsset()
        {
            var copy = (Material)base.CloneAsset();
            copy._props = new Dictionary<string, object>(_props);
            return copy;
        }
    }
}
