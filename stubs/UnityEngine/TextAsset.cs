// Stand-in for the Unity engine: TextAsset (the raw bytes of a data file). Not the engine.
using System.Text;

namespace UnityEngine
{
    public partial class TextAsset : Object
    {
        byte[] _bytes;

        internal TextAsset(string name, byte[] bytes) { this.name = name; _bytes = bytes; }

        public byte[] bytes => _bytes;
        public string text => Encoding.UTF8.GetString(_bytes);
        public override string ToString() { return text; }
    }
}
