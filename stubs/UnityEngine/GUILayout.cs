// Stand-in for the Unity engine: GUILayout (controls recorded through GUI; layout options are ignored). Not the engine.
namespace UnityEngine
{
    public static partial class GUILayout
    {
        public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
        public static GUILayoutOption ExpandWidth(bool expand) { return new GUILayoutOption(); }

        public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text)
        {
            return GUI.DoWindow(id, screenRect, func, text);
        }

        public static void Space(float pixels) { }
        public static void BeginHorizontal(params GUILayoutOption[] options) { GUI.BeginRow(); }
        public static void EndHorizontal() { GUI.EndRow(); }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void EndVertical() { }
        /// <summary>
        /// The scroll position always comes back unchanged here, while in Unity the user's
        /// scrolling changes it.
        /// </summary>
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
        public static void EndScrollView() { }

        public static bool Button(string text, params GUILayoutOption[] options) { return GUI.Button(new Rect(), text); }

        public static void Label(string text, params GUILayoutOption[] options) { GUI.Record(text); }

        public static string TextArea(string text, params GUILayoutOption[] options) { return GUI.TextField(text); }

        // a click on a label of the bar selects it; the selected one is shown as [>label<]
        public static int Toolbar(int selected, string[] texts, params GUILayoutOption[] options)
        {
            for (int i = 0; i < texts.Length; i++)
                if (GUI.Clicked(texts[i])) selected = i;
            for (int i = 0; i < texts.Length; i++)
                GUI.Record(i == selected ? "[>" + texts[i] + "<]" : "[" + texts[i] + "]");
            return selected;
        }

        public static bool Toggle(bool value, string text, params GUILayoutOption[] options)
        {
            if (GUI.Clicked(text)) value = !value;
            GUI.Record((value ? "[x] " : "[ ] ") + text);
            return value;
        }
    }
}
