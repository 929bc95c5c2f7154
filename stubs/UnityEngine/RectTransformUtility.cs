// Stand-in for the Unity engine: RectTransformUtility. Nothing is rendered, so a screen pixel is one world unit on the UI plane z = 0 for every camera. Not the engine.
namespace UnityEngine
{
    public static partial class RectTransformUtility
    {
        // true when the point falls on the rect's plane (always, here), inside the rect or not
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = rect.InverseTransformPoint(new Vector3(screenPoint.x, screenPoint.y, 0));
            return true;
        }
    }
}
