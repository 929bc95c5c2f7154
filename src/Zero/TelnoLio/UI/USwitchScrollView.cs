/*
 * Snaps a horizontal ScrollRect to pages. InitValue divides the content width by the viewport
 * width and stores each page as a horizontalNormalizedPosition. While the user is not dragging,
 * Update eases the ScrollRect toward the target page, and rebuilds the pages whenever the content
 * width changes. At the end of a drag the nearest page becomes the target and every onEndDrag
 * subscriber receives its 0-based index. SetViewPage takes 1-based page numbers.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

namespace Zero.TelnoLio.UI
{
public class USwitchScrollView : MonoBehaviour, IBeginDragHandler, IEndDragHandler
{
    /// <summary>
    /// onBeginDrag subscribers are called without an argument, so they get the default 1. onEndDrag
    /// passes the 0-based page index.
    /// </summary>
    public delegate void VoidDelegate(int pageNum = 1);
    public VoidDelegate onBeginDrag;
    public VoidDelegate onEndDrag;

    private ScrollRect scrollRect;
    private Transform contentTran;
    private RectTransform conteneRectTran;

    private float viewPortWith;
    private float contentWith;

    private float switchStep;
    private float pageNumber;

    public float smoothing = 10;
    private List<float> pageHorizontal = new List<float>();
    private float targetHorizontal = 0;

    private int startPage = 0;
    private bool isDrag = false;
    private GameObject go;
    void Start()
    {
        // go must be set before Init, which reads it.
        go = gameObject;
        Init();
        InitValue();
        SetViewPage(startPage);

    }

    void Update()
    {
        // Rebuilds the page positions whenever the content width changes, e.g. after items are
        // added, and keeps the page it rests on.
        if ((int)conteneRectTran.rect.width != (int)contentWith)
        {
            // If the target is not one of the old page positions, IndexOf returns -1.
            // SetViewPage(0) is then out of range and leaves the target unchanged.
            int page = pageHorizontal.IndexOf(targetHorizontal);
            InitValue();
            SetViewPage(page + 1);
        }
        if (!isDrag)
        {
            // Each frame moves a fraction deltaTime × smoothing of the remaining gap, so the
            // motion slows as it nears the page. It uses scaled time.
            scrollRect.horizontalNormalizedPosition = Mathf.Lerp(scrollRect.horizontalNormalizedPosition, targetHorizontal, Time.deltaTime * smoothing);
        }
    }

    private void Init()
    {
        scrollRect = go.transform.GetComponent<ScrollRect>();
        contentTran = go.transform.Find("Viewport/Content");
        conteneRectTran = contentTran.GetComponent<RectTransform>();
    }

    private void InitValue()
    {
        pageHorizontal.Clear();

        viewPortWith = scrollRect.GetComponent<RectTransform>().rect.width;
        contentWith = conteneRectTran.rect.width;

        // Content narrower than the view gets one page at 0. Content under twice the view width
        // gets pages at 0 and 1. Otherwise the page count is the whole number of view widths,
        // spread evenly from 0 to 1.
        if (contentWith < viewPortWith)
        {
            switchStep = 0;
            pageNumber = 0;
        }
        else if (contentWith < 2 * viewPortWith)
        {
            switchStep = 1;
            pageNumber = 2;
        }
        else
        {
            pageNumber = (int)(contentWith / viewPortWith);
            // For example, content 1000 wide in a view 300 wide gives 3 pages and a step of 0.5,
            // so the pages sit at 0, 0.5 and 1.
            switchStep = 1 / (pageNumber - 1);
        }

        if (pageNumber != 0)
        {
            for (int i = 0; i < pageNumber; i++)
            {
                pageHorizontal.Add(i * switchStep);
            }
        }
        else
            pageHorizontal.Add(0);
    }

    public void SetViewPage(int pageIndex)
    {
        // An out-of-range index leaves the target unchanged, but startPage is still recorded.
        if (pageIndex <= pageHorizontal.Count && pageIndex >= 1)
            targetHorizontal = pageHorizontal[pageIndex - 1];
        startPage = pageIndex;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        isDrag = true;
        if (onBeginDrag != null)
        {
            VoidDelegate handle = null;
            // Each subscriber is called in turn from the invocation list.
            System.Delegate[] delegateList = onBeginDrag.GetInvocationList();
            for (int i = 0; i < delegateList.Length; i++)
            {
                handle = (VoidDelegate)delegateList[i];
                handle();
            }
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        isDrag = false;
        float pos = scrollRect.horizontalNormalizedPosition;
        int index = 0;
        // Picks the page closest to the current position. On a tie the lower index is kept,
        // because only a strictly smaller distance replaces it.
        float dis = Mathf.Abs(pageHorizontal[index] - pos);
        for (int i = 1; i < pageHorizontal.Count; i++)
        {
            float tempDis = Mathf.Abs(pageHorizontal[i] - pos);
            if (tempDis < dis)
            {
                index = i;
                dis = tempDis;
            }
        }
        targetHorizontal = pageHorizontal[index];
        if (onEndDrag != null)
        {
            VoidDelegate handle = null;
            System.Delegate[] delegateList = onEndDrag.GetInvocationList();
            for (int i = 0; i < delegateList.Length; i++)
            {
                handle = (VoidDelegate)delegateList[i];
                handle(index);
            }
        }
    }
}
}
