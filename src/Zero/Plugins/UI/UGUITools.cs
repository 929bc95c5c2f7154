using UnityEngine;

namespace Zero.Plugins.UI
{
    public static class UGUITools
    {
        /// <summary>
        /// The component on the child at path ("A/B"), or null when the child or component is missing.
        /// </summary>
        public static T GetChildComponent<T>(GameObject go, string path) where T : Component
        {
            Transform t = go.transform.Find(path);
            return null != t ? t.GetComponent<T>() : null;
        }

        public static GameObject FindChild(GameObject go, string path)
        {
            Transform t = go.transform.Find(path);
            return null != t ? t.gameObject : null;
        }
    }
}
