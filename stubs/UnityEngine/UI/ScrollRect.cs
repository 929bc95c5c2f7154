// Stand-in for the Unity engine: UI ScrollRect (a drag moves the content; normalized position from content and viewport; no inertia or elasticity). Not the engine.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public partial class ScrollRect : Behaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        Vector2 _pointerStart;
        Vector3 _contentStart;

        public RectTransform content { get; set; }
        public RectTransform viewport { get; set; }

        RectTransform view => viewport != null ? viewport : transform as RectTransform;

        // 0 with the content's left edge on the view's, 1 with its right edge on the view's right edge
        public float horizontalNormalizedPosition
        {
            get
            {
                float hidden = content.rect.width - view.rect.width;
                return hidden <= 0 ? 0 : (view.rect.xMin - (content.localPosition.x + content.rect.xMin)) / hidden;
            }
            set
            {
                float hidden = Mathf.Max(0, content.rect.width - view.rect.width);
                Vector3 p = content.localPosition;
                content.localPosition = new Vector3(view.rect.xMin - content.rect.xMin - value * hidden, p.y, p.z);
            }
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            _pointerStart = eventData.position;
            _contentStart = content.localPosition;
        }

        public void OnDrag(PointerEventData eventData)
        {
            Vector2 d = eventData.position - _pointerStart;
            content.localPosition = _contentStart + new Vector3(d.x, d.y, 0);
        }

        public void OnEndDrag(PointerEventData eventData) { }
    }
}
