// Stand-in for the Unity engine: PlayerPrefs, kept in a text file under the persistent data path. Not the engine.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static partial class PlayerPrefs
    {
        static Dictionary<string, string> _values;
        static string _file;

        static Dictionary<string, string> Values
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
                if (_values != null && _file == file) return _values;
                _file = file;
                _values = new Dictionary<string, string>();
                if (File.Exists(file))
                    foreach (var line in File.ReadAllLines(file))
                    {
                        int eq = line.IndexOf('=');
                        if (eq > 0) _values[Unescape(line.Substring(0, eq))] = Unescape(line.Substring(eq + 1));
                    }
                return _values;
            }
        }

        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("=", "\\e"); }
        static string Unescape(string s) { return s.Replace("\\e", "=").Replace("\\n", "\n").Replace("\\\\", "\\"); }

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(_file ?? Path.Combine(Application.persistentDataPath, "x")));
            var values = Values;
            File.WriteAllLines(_file, values.Select(p => Escape(p.Key) + "=" + Escape(p.Value)));
        }

        static void Set(string key, string value)
        {
            Values[key] = value;
            // Every Set writes the file at once in this stub, whereas Unity keeps changes in
            // memory until Save or quitting.
            Save();
        }

        public static void SetString(string key, string value) { Set(key, value); }
        public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
        public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out var v) ? v : defaultValue; }
        public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out var v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i) ? i : defaultValue; }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }
    }
}
