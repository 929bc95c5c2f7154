// Stand-in for the Unity engine: LayerMask over the project's layer table (loaded by the start). Not the engine.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public partial struct LayerMask
    {
        static string[] _names = new string[32];

        public int value { get; set; }

        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }

        public static void LoadTable(string file) { _names = ReadTable(file); }

        // a table of 32 names from lines "index name"; lines starting with '#' are comments (the navmesh areas use it too)
        internal static string[] ReadTable(string file)
        {
            var names = new string[32];
            foreach (var line in File.ReadAllLines(file))
            {
                string l = line.Trim();
                if (l.Length == 0 || l.StartsWith("#")) continue;
                int sp = l.IndexOf(' ');
                names[int.Parse(l.Substring(0, sp))] = l.Substring(sp + 1).Trim();
            }
            return names;
        }

        public static int NameToLayer(string layerName) { return System.Array.IndexOf(_names, layerName); }
        public static string LayerToName(int layer) { return layer >= 0 && layer < 32 ? _names[layer] ?? "" : ""; }
    }
}
