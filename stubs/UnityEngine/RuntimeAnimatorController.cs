// Stand-in for the Unity engine: RuntimeAnimatorController, a table of clips by state path ("Base Layer.Attack")
// read from a .controller asset: JSON { "<state path>": { "length": seconds, "loop": bool } }. Not the engine.
using System.Collections.Generic;
using System.Text.Json;

namespace UnityEngine
{
    public partial class RuntimeAnimatorController : Object
    {
        readonly Dictionary<int, (float length, bool loop)> _clips = new Dictionary<int, (float, bool)>();

        internal RuntimeAnimatorController(string name, byte[] json)
        {
            this.name = name;
            using (var doc = JsonDocument.Parse(json))
                foreach (var p in doc.RootElement.EnumerateObject())
                    _clips[Animator.StringToHash(p.Name)] = (
                        p.Value.TryGetProperty("length", out var l) ? l.GetSingle() : 1f,
                        !p.Value.TryGetProperty("loop", out var o) || o.GetBoolean());
        }

        // states not in the table are looping clips of 1 s
        internal void GetClip(int hash, out float length, out bool loop)
        {
            (length, loop) = _clips.TryGetValue(hash, out var c) ? c : (1f, true);
        }
    }
}
