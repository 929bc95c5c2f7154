using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Zero.TelnoLio.Utils
{
    /// <summary>
    /// The string table shared with the game data: an int id gives a resource path, an atlas or
    /// icon name, or a shader name. Read once from Settings/StrForCS.txt ("id=string" lines);
    /// id 0 and unknown ids give "".
    /// </summary>
    public static class StrForCS
    {
        private static Dictionary<int, string> _strs;

        public static string GetStr(this int index)
        {
            if (_strs == null)
                _Load();
            string str;
            return _strs.TryGetValue(index, out str) ? str : "";
        }

        private static void _Load()
        {
            _strs = new Dictionary<int, string>();
            string file = Path.Combine(Application.dataPath, "Settings", "StrForCS.txt");
            if (!File.Exists(file))
                return;
            foreach (string line in File.ReadAllLines(file))
            {
                int eq = line.IndexOf('=');
                int id;
                if (eq > 0 && int.TryParse(line.Substring(0, eq).Trim(), out id))
                    _strs[id] = line.Substring(eq + 1).Trim();
            }
        }
    }
}
