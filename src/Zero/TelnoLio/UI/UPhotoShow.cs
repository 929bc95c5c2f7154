/*
 * Auto-scrolls the first item of a ScrollRect's content back and forth along one axis. Each sweep
 * takes MoveOnceTime seconds and is followed by a WaitMoveTime pause before the direction
 * reverses. Dragging turns the ScrollRect off and moves the content along the chosen axis. On
 * release the content eases back over PressedWaitTime to where it stood before the drag, and then
 * auto-scrolling resumes. Update drives every phase with unscaled time from a delta it computes
 * itself, so Pause must restart that clock.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Zero.TelnoLio.Base;

namespace Zero.TelnoLio.UI
{
public class UPhotoShow : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    /// <summary>
    /// Chooses the axis for both auto-scroll and drag. The other coordinate is left as it is.
    /// </summary>
    public bool vertical = true;

    private RectTransform content = null;

    private bool pressed = false;
    private bool pressedFree = false;

    private bool movingDirection = true;
    private bool moveWait = false;

    private Vector3 startDragInitPos = Vector3.zero;
    private Vector3 startDragInit2Pos = Vector3.zero;
    private Vector2 startDragPos = Vector2.zero;
    private Vector3 endDragPos = Vector3.zero;

    public Camera uiCamera;

    private float MoveOnceTime = 10;
    private float WaitMoveTime = 3;
    private float PressedWaitTime = 0.3f;

    /// <summary>
    /// Length of one sweep: the first item's minimum size minus the view's size. For example,
    /// minHeight 800 in a 500-high view gives 300.
    /// </summary>
    private float moveLength = 0;

    private ScrollRect scrollRect;
    private RectTransform selfTran;

    void Start()
    {
        Init();
    }

    private void Init()
    {
        scrollRect = transform.gameObject.GetComponent<ScrollRect>();
        selfTran = transform.gameObject.GetComponent<RectTransform>();

        Transform tranCtn = transform.gameObject.transform.Find("ViewPoint/Content");
        content = tranCtn.GetComponent<RectTransform>();
        // The top anchors and top-left pivot are set before SetPos(Vector3.zero) places the
        // content at its start.
        content.anchorMin = new Vector2(0, 1);
        content.anchorMax = new Vector2(1, 1);
        content.pivot = new Vector2(0, 1);
        Transform tranItem = content.GetChild(0);
        LayoutElement item = tranItem.GetComponent<LayoutElement>();
        
        if (vertical)
        {
            moveLength = item.minHeight - selfTran.sizeDelta.y;
        }
        else
        {
            moveLength = item.minWidth - selfTran.sizeDelta.x;
        }
        SetPos(Vector3.zero);

    }

    float lastTime = 0;
    float deltaTime = 0;

    float totalTimeMoving = 0;
    float totalTimePressedFree = 0;
    float totalTimeMoveWait = 0;

    bool pause = false;
    /// <summary>
    /// Resuming resets lastTime, so the paused span is not added as one large deltaTime on the next
    /// Update.
    /// </summary>
    public void Pause(bool active)
    {
        pause = active;
        if(!pause)
            lastTime = Time.unscaledTime;
    }
    void Update()
    {
        if (pause)
            return;

        float time = Time.unscaledTime;
        deltaTime = time - lastTime;
        lastTime = time;
        // While the user is dragging nothing happens here. After release the return easing runs
        // first; otherwise the waiting and sweeping phases alternate.
        if (!pressed)
        {
            if (pressedFree)
            {
                totalTimePressedFree += deltaTime;
                // percent reaches 1 after PressedWaitTime seconds. For example, 0.15 s into a 0.3
                // s return gives 0.5.
                Moving2BeginPos(totalTimePressedFree / PressedWaitTime);
            }
            else
            {
                if (moveWait)
                {
                    totalTimeMoveWait += deltaTime;
                    if (totalTimeMoveWait >= WaitMoveTime)
                    {
                        totalTimeMoving = 0;
                        moveWait = false;
                    }
                }
                else
                {
                    totalTimeMoving += deltaTime;
                    Moving(totalTimeMoving / MoveOnceTime);
                }

            }
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // The ScrollRect is disabled so its own drag handling does not also move the content.
        scrollRect.enabled = false;
        pressed = true;
        startDragPos = GetMousePos(eventData);
        startDragInitPos = GetPos();
        // startDragInit2Pos is captured only when no return is in progress. A drag that starts
        // mid-return therefore still eases back to the position from before the first drag.
        if (!pressedFree)
            startDragInit2Pos = startDragInitPos;
    }

    public void OnDrag(PointerEventData eventData)
    {
        Vector2 delta = GetMousePos(eventData);
        delta -= startDragPos;
        // Drag offsets are truncated to whole units.
        int h = (int)delta.x;
        int v = (int)delta.y;
        if (vertical)
            SetPos(new Vector3(startDragInitPos.x, startDragInitPos.y + v, startDragInitPos.z));
        else
            SetPos(new Vector3(startDragInitPos.x + h, startDragInitPos.y, startDragInitPos.z));
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        pressed = false;
        pressedFree = true;
        totalTimePressedFree = 0;
        endDragPos = GetPos();
    }

    public void SetCamera(Camera camera)
    {
        uiCamera = camera;
    }

    private Vector2 GetMousePos(PointerEventData eventData)
    {
        ZLogger.Assert(uiCamera != null, "not set uiCamera!");
        Vector2 loc;
        bool inRec = RectTransformUtility.ScreenPointToLocalPointInRectangle(
           selfTran, eventData.position, uiCamera, out loc);

        // A pointer outside the rect reads as the local origin.
        if (!inRec)
            return Vector2.zero;

        return loc;
    }

    private void Moving2BeginPos(float percent)
    {
        if (percent >= 1)
        {
            SetPos(startDragInit2Pos);
            pressedFree = false;
        }
        else
        {
            // Linear interpolation from the release point toward the saved start, along the active
            // axis only.
            Vector3 step = startDragInit2Pos - endDragPos;
            if (vertical)
                SetPos(new Vector3(endDragPos.x, endDragPos.y + step.y * percent, endDragPos.z));
            else
                SetPos(new Vector3(endDragPos.x + step.x * percent, endDragPos.y, endDragPos.z));
        }
    }

    private void Moving(float percent)
    {
        Vector3 pos = GetPos();
        if (percent > 1)
            percent = 1;

        // On the reverse sweep percent runs from 1 to 0. For example, a quarter of the way through
        // the time gives 0.75 × moveLength.
        if (!movingDirection)
            percent = 1 - percent;

        if (vertical)
            SetPos(new Vector3(pos.x, moveLength * percent, pos.z));
        else
            SetPos(new Vector3(moveLength * percent, pos.y, pos.z));
        // At either end the direction flips and the wait begins. totalTimeMoving restarts only
        // when the wait finishes.
        if (percent >= 1 || percent <= 0)
        {
            movingDirection = !movingDirection;
            moveWait = true;
            totalTimeMoveWait = 0;
        }
    }

    private Vector3 GetPos()
    {
        return content.localPosition;
    }

    private void SetPos(Vector3 pos)
    {
        content.localPosition = pos;
    }
}
}
