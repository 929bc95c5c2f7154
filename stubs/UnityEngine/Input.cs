// Stand-in for the Unity engine: Input, fed by the start console (keys pressed for a frame, touches held). Not the engine.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Delete = 127, Insert = 277, Home = 278, End = 279, PageUp = 280, PageDown = 281 }

    public static partial class Input
    {
        static readonly HashSet<KeyCode> _queued = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> _down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> _up = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> _held = new HashSet<KeyCode>();

        public static int touchCount { get; set; }

        // the key goes down in the next frame and up in the one after
        public static void Press(KeyCode key) { _queued.Add(key); }

        public static bool GetKeyDown(KeyCode key) { return _down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return _up.Contains(key); }

        internal static void BeginFrame()
        {
            _up.Clear();
            _up.UnionWith(_held);
            _held.Clear();
            _down.Clear();
            _down.UnionWith(_queued);
            _held.UnionWith(_queued);
            _queued.Clear();
        }
    }
}
