// Stand-in for the Unity engine: AssetBundle. A bundle is a folder named X.assetbundle or a zip file of the same
// entries; each entry is one asset in the plain formats of AssetFormats. Not the engine.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    public partial class AssetBundle : Object
    {
        readonly List<KeyValuePair<string, Object>> _assets = new List<KeyValuePair<string, Object>>();

        AssetBundle() { }

        // null when there is no such folder or file
        public static AssetBundle LoadFromFile(string path)
        {
            // A path loaded twice gives a second bundle here, while Unity logs an error and
            // returns null as long as a bundle with the same files is loaded.
            var bundle = new AssetBundle { name = Path.GetFileName(path) };
            if (Directory.Exists(path))
            {
                foreach (var file in Directory.GetFiles(path, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
                    bundle.Add(Path.GetRelativePath(path, file).Replace('\\', '/'), File.ReadAllBytes(file));
            }
            else if (File.Exists(path))
            {
                using (var zip = ZipFile.OpenRead(path))
                {
                    foreach (var e in zip.Entries)
                    {
                        if (e.FullName.EndsWith("/")) continue;
                        using (var s = e.Open())
                        using (var m = new MemoryStream())
                        {
                            s.CopyTo(m);
                            bundle.Add(e.FullName, m.ToArray());
                        }
                    }
                }
            }
            else
            {
                // Unity also logs an error when it cannot open the file, but this stub returns
                // null without a message.
                return null;
            }
            return bundle;
        }

        void Add(string entry, byte[] bytes)
        {
            foreach (var asset in AssetFormats.Read(entry, bytes))
                _assets.Add(new KeyValuePair<string, Object>(entry.ToLowerInvariant(), asset));
        }

        // by entry path, file name or file name without extension, ignoring case
        public Object LoadAsset(string name, Type type)
        {
            string n = name.ToLowerInvariant();
            foreach (var pair in _assets)
            {
                if (!type.IsInstanceOfType(pair.Value) || pair.Value == null) continue;
                string file = Path.GetFileName(pair.Key);
                if (pair.Key == n || file == n || Path.GetFileNameWithoutExtension(file) == n) return pair.Value;
            }
            return null;
        }

        public Object LoadAsset(string name) { return LoadAsset(name, typeof(Object)); }
        public T LoadAsset<T>(string name) where T : Object { return (T)LoadAsset(name, typeof(T)); }
        public Object[] LoadAllAssets(Type type) { return _assets.Select(p => p.Value).Where(a => type.IsInstanceOfType(a) && a != null).ToArray(); }
        public Object[] LoadAllAssets() { return LoadAllAssets(typeof(Object)); }
        public T[] LoadAllAssets<T>() where T : Object { return LoadAllAssets(typeof(T)).Cast<T>().ToArray(); }
        public string[] GetAllAssetNames() { return _assets.Select(p => p.Key).Distinct().ToArray(); }

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
                foreach (var pair in _assets) DestroyImmediate(pair.Value);
            _assets.Clear();
            DestroyImmediate(this);
        }
    }
}
