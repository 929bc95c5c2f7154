// Stand-in for the Unity engine: LayerMask over the project's layer table (loaded by the start). Not the engine.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public partial struct LayerMask
    {
        static readonly string[] _names = new string[32];

        public int value { get; set; }

        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }

        // lines "index name"; lines starting with '#' are comments
        public static void LoadTable(string file)
        {
            for (int i = 0; i < 32; i++) _names[i] = null;
            foreach (var line in File.ReadAllLines(file))
            {
                string l = line.Trim();
                if (l.Length == 0 || l.StartsWith("#")) continue;
                int sp = l.IndexOf(' ');
                _names[int.Parse(l.Substring(0, sp))] = l.Substring(sp + 1).Trim();
            }
        }

        public static int NameToLayer(string layerName) { return System.Array.IndexOf(_names, layerName); }
        public static string LayerToName(int layer) { return layer >= 0 && layer < 32 ? _names[layer] ?? "" : ""; }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (var n in layerNames)
            {
                int layer = NameToLayer(n);
                if (layer >= 0) mask |= 1 << layer;
            }
            return mask;
        }
    }
}
