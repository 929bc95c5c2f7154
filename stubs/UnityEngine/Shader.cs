// Stand-in for the Unity engine: Shader. Find knows the shaders loaded from bundles or Resources. Not the engine.
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Shader : Object
    {
        static readonly Dictionary<string, Shader> _loaded = new Dictionary<string, Shader>();

        internal Shader(string name)
        {
            this.name = name;
            _loaded[name] = this;
        }

        public static Shader Find(string name)
        {
            return name != null && _loaded.TryGetValue(name, out var s) && s != null ? s : null;
        }

    }
}
