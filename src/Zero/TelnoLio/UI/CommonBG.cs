/*
 * A lazily created singleton that builds a black, full-stretch RawImage as the first child of a
 * given parent, so it is drawn behind that parent's other children, and remembers the most recent
 * one for SetBGColor. Earlier backgrounds can still be destroyed by reference but no longer
 * recolored.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Zero.TelnoLio.UI
{
    /// <summary>
    /// A full-screen background behind the UI of a canvas, shown until the first view covers the screen.
    /// </summary>
    public class CommonBG
    {
        private static CommonBG _instance = null;

        public static CommonBG Instance
        {
            get
            {
                if (null == _instance)
                {
                    _instance = new CommonBG();
                }
                return _instance;
            }
        }

        private GameObject _bg = null;

        public GameObject AddBG(Transform parent)
        {
            var go = new GameObject("CommonBG", typeof(RectTransform));
            // Takes the parent's layer so cameras that cull by layer treat it like the rest of
            // that UI.
            go.layer = parent.gameObject.layer;
            var rt = (RectTransform)go.transform;
            rt.SetParent(parent, false);
            rt.SetAsFirstSibling();
            rt.anchorMin = Vector2.zero;
            rt.anchorMax = Vector2.one;
            rt.sizeDelta = Vector2.zero;
            var img = go.AddComponent<RawImage>();
            img.color = Color.black;
            // Off, so the background is never the target of pointer raycasts.
            img.raycastTarget = false;
            _bg = go;
            return go;
        }

        public void DestroyBG(GameObject bg)
        {
            if (null != bg)
            {
                Object.Destroy(bg);
            }
            if (bg == _bg)
            {
                _bg = null;
            }
        }

        public void SetBGColor(Color color)
        {
            if (null != _bg)
            {
                _bg.GetComponent<RawImage>().color = color;
            }
        }
    }
}
