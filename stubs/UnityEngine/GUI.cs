// Stand-in for the Unity engine: GUI (immediate-mode controls recorded each frame as text lines; clicks and typed text come from the start console). Not the engine.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public static partial class GUI
    {
        public delegate void WindowFunction(int id);

        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

        static readonly List<string> _queued = new List<string>();
        static readonly List<string> _clicks = new List<string>();
        static string _queuedText, _text;
        static List<string> _lines = new List<string>(), _last = new List<string>();
        static readonly StringBuilder _row = new StringBuilder();
        static int _rowDepth;
        static string _indent = "";

        // the console's input: a click on the control with that label, text for the next text field
        public static void Click(string label) { _queued.Add(label); }
        public static void Type(string text) { _queuedText = text; }

        // the controls drawn in the last frame, a line each (a horizontal group on one line)
        public static string[] Screen() { return _last.ToArray(); }

        internal static void BeginFrame()
        {
            _clicks.Clear();
            _clicks.AddRange(_queued);
            _queued.Clear();
            _text = _queuedText;
            _queuedText = null;
            _lines = new List<string>();
            _row.Clear();
            _rowDepth = 0;
            _indent = "";
            matrix = Matrix4x4.identity;
        }

        internal static void EndFrame()
        {
            _last = _lines;
        }

        internal static void Record(string text)
        {
            if (_rowDepth > 0) _row.Append(_row.Length > 0 ? "  " : "").Append(text);
            else _lines.Add(_indent + text);
        }

        internal static void BeginRow() { _rowDepth++; }

        internal static void EndRow()
        {
            if (_rowDepth > 0 && --_rowDepth == 0 && _row.Length > 0)
            {
                _lines.Add(_indent + _row);
                _row.Clear();
            }
        }

        // true once for the first control drawn with the clicked label
        internal static bool Clicked(string label)
        {
            return _clicks.Remove(label);
        }

        internal static string TextField(string value)
        {
            if (_text != null)
            {
                value = _text;
                _text = null;
            }
            Record("{" + value + "}");
            return value;
        }

        internal static Rect DoWindow(int id, Rect rect, WindowFunction func, string title)
        {
            Record("== " + title + " ==");
            string indent = _indent;
            _indent += "  ";
            try
            {
                func(id);
            }
            finally
            {
                _indent = indent;
            }
            return rect;
        }

        public static bool Button(Rect position, string text)
        {
            Record("[" + text + "]");
            return Clicked(text);
        }

        public static void Box(Rect position, string text)
        {
            if (!string.IsNullOrEmpty(text)) Record("(" + text + ")");
        }

        public static void Label(Rect position, string text, GUIStyle style)
        {
            Record(text);
        }

        public static void DragWindow(Rect position) { }
    }
}
