using UnityEngine;

namespace Zero.Plugins.UI
{
    /// <summary>
    /// Gives its object a Canvas of its own on a sorting layer and order, so it draws above other UI.
    /// </summary>
    public class CanvasDepth : MonoBehaviour
    {
        public void SetLayerAndOrder(string sortingLayer, int order, bool overrideSorting)
        {
            Canvas canvas = GetComponent<Canvas>();
            if (null == canvas)
            {
                canvas = gameObject.AddComponent<Canvas>();
            }
            canvas.overrideSorting = overrideSorting;
            canvas.sortingLayerName = sortingLayer;
            canvas.sortingOrder = order;
        }
    }
}
