using UnityEngine;
using Zero.TelnoLio.Base;

namespace Zero.TelnoLio.Game
{
    /// <summary>
    /// Transform helpers for loaded models: bone lookup, renderer and animator lookup, layers.
    /// </summary>
    public static class DuckUtils
    {
        /// <summary>
        /// Depth-first search of the descendants for a name; null if there is none.
        /// </summary>
        public static Transform FindTr(this Transform tr, string name)
        {
            for (int i = 0; i < tr.childCount; i++)
            {
                Transform child = tr.GetChild(i);
                if (child.name == name)
                    return child;
                child = child.FindTr(name);
                if (child != null)
                    return child;
            }
            return null;
        }

        public static Renderer FindRender(this Transform tr)
        {
            return tr.GetComponentInChildren<Renderer>(true);
        }

        public static Animator FindAnim(this Transform tr)
        {
            return tr.GetComponentInChildren<Animator>(true);
        }

        /// <summary>
        /// Sets the layer on tr and its whole subtree.
        /// </summary>
        public static void ApplyLayer(this Transform tr, int layer)
        {
            tr.gameObject.SetLayerRecursively(layer);
        }
    }
}
