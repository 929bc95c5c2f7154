// Stand-in for the Unity engine: Resources, reading Assets/Resources/<path>.<ext> in the plain formats of AssetFormats. Not the engine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static partial class Resources
    {
        static readonly Dictionary<string, Object[]> _loaded = new Dictionary<string, Object[]>();

        public static Object Load(string path, Type type)
        {
            string key = path.Replace('\\', '/');
            if (!_loaded.TryGetValue(key, out var assets) || assets.Any(a => a == null))
            {
                string dir = Path.GetDirectoryName(Path.Combine(Application.dataPath, "Resources", key));
                string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(key) + ".*").OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault() : null;
                if (file == null) return null;
                _loaded[key] = assets = AssetFormats.Read(file, File.ReadAllBytes(file)).ToArray();
            }
            return assets.FirstOrDefault(type.IsInstanceOfType);
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
    }
}
