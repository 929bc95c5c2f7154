/*
 * Gives a ScrollRect-like content a flick-scroll that snaps to whole item sizes. During a drag the
 * content follows the pointer directly. On release, swipe distance over scaled drag time gives a
 * rate, and StartScroll turns that rate into a duration, a travel distance snapped to itemSize,
 * and a final position clamped to the scrollable range. Update then calls ComputeScrollOffset each
 * frame to place the content on a curve that is linear and then logarithmic, until the duration
 * ends. Horizontal positions are mirrored about the starting x, so the scroll math grows in one
 * direction on both axes. SetContent must be called before any drag.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Zero.TelnoLio.UI
{
public class USmoothScrollView : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public bool vertical = true;

    public RectTransform content = null;
    /// <summary>
    /// Position along the scroll axis when SetContent ran. Scrolling is measured from it and kept
    /// within contentInitPos to contentInitPos + Overflow().
    /// </summary>
    private float contentInitPos = 0;
    /// <summary>
    /// The first item's preferred size. Scroll targets snap to multiples of it.
    /// </summary>
    private float itemSize = 0;

    private bool pressed = false;
    private bool movingDirection = true;

    private bool mFinished = true; // 动画是否结束
    private float mDuration = 0; // 动画持续时间
    private float mStartTime; // 动画开始时间
    private Vector3 startDragInitPos = Vector3.zero;
    private Vector2 startDragPos = Vector2.zero;

    private float mBeginDragTime = 0;
    private float mDragTime = 0;

    private float mStartPos = 0; // 坐标开始位置
    private float mFinalPos = 0; // 坐标结束位置
    private float mDeltaPos = 0; // 坐标偏移量(正数表示移动方向朝上)
    private float mCurPos = 0; // 当前的坐标值

    public float distRate = 50.0f;// 0 - 100
    public float rateRate = 50.0f;// 0 - 100
    public float initTimeRate = 60f;// 0 - 100
    public float timeRate = 7f;//0 - 10
    // 滑动
    public float accTime = 0.05f; //加速时间(0-1)
    public float logB = 2.0f;
    public float a = 2f;
    /// <summary>
    /// b is set in StartScroll to mDuration × accTime, the end of the curve's linear phase. s = a ×
    /// b is the distance, in distRate units, covered by then.
    /// </summary>
    private float b = 0;
    public float c = 1.5f;
    private float s = 0;
    /// <summary>
    /// The content needs at least one child with a LayoutElement, which Init reads for itemSize.
    /// </summary>
    public void SetContent(RectTransform ctn)
    {
        content = ctn;
        Init();
    }

    private void Init()
    {
        content.anchorMin = new Vector2(0, 1);
        content.anchorMax = new Vector2(0, 1);
        content.pivot = new Vector2(0, 1);
        Transform tranItem = content.GetChild(0);
        LayoutElement item = tranItem.GetComponent<LayoutElement>();
        if (vertical)
        {
            contentInitPos = content.transform.localPosition.y;
            itemSize = item.preferredHeight;
        }
        else
        {
            contentInitPos = content.transform.localPosition.x;
            itemSize = item.preferredWidth;
        }

    }

    private void Update()
    {
        if (!pressed && !mFinished)
        {
            if (ComputeScrollOffset())
            {
                SetPos();
            }
        }
    }


    private void SetPos()
    {
        Vector3 prePos = content.transform.localPosition;
        if (vertical)
        {
            content.transform.localPosition = new Vector3(prePos.x, mCurPos, prePos.z);
        }
        else
        {
            // Undoes the horizontal mirroring: the stored value is 2·contentInitPos − x, so
            // applying the same formula again gives x back.
            content.transform.localPosition = new Vector3(2 * contentInitPos - mCurPos, prePos.y, prePos.z);
        }
    }


    public void OnBeginDrag(PointerEventData eventData)
    {
        pressed = true;
        mBeginDragTime = Time.unscaledTime;
        startDragPos = eventData.position;
        startDragInitPos = content.transform.localPosition;
    }

    public void OnDrag(PointerEventData eventData)
    {
        pressed = true;
        Vector2 delta = eventData.position - startDragPos;
        if (vertical)
            content.transform.localPosition = new Vector3(startDragInitPos.x, startDragInitPos.y + delta.y, startDragInitPos.z);

        else
            content.transform.localPosition = new Vector3(startDragInitPos.x + delta.x, startDragInitPos.y, startDragInitPos.z);

    }

    public void OnEndDrag(PointerEventData eventData)
    {
        pressed = false;

        // The drag time is scaled by rateRate, so the rate is pixels per scaled time. For example,
        // a 300 px swipe over 0.6 s with rateRate 50 gives 300 / 30 = 10.
        mDragTime = (Time.unscaledTime - mBeginDragTime) * rateRate;
        float delta;
        if (vertical)
        {
            delta = eventData.position.y - eventData.pressPosition.y;
            StartScroll(content.transform.localPosition.y, delta / mDragTime);
        }
        else
        {
            // Horizontal delta is reversed relative to vertical, so a leftward swipe counts as
            // positive, and x is mirrored about its start so advancing increases on both axes.
            delta = eventData.pressPosition.x - eventData.position.x;
            StartScroll(2 * contentInitPos - content.transform.localPosition.x, delta / mDragTime);
        }

    }

    /// <summary>
    /// 开始滑动动作
    /// </summary>
    private void StartScroll(float startPos, float rate)
    {
        // Rates between -5 and 5 start no scroll, so the content stays where the drag left it.
        // Larger magnitudes are capped at 30.
        if (-5 < rate && rate < 5)
            return;
        if (rate > 30)
            rate = 30;
        else if (rate < -30)
            rate = -30;
        movingDirection = (rate > 0) ? true : false;
        mFinished = false;
        mStartTime = Time.unscaledTime;
        mStartPos = startPos;
        // Worked example with rate 10, timeRate 7, accTime 0.05, a 2, c 1.5 and distRate 50. This
        // gives mDuration 70, b 3.5 and s 7.
        mDuration = Mathf.Abs(rate * timeRate);
        b = mDuration * accTime;
        s = a * b;
        // The ratio of two logarithms in base logB is a logarithm in base c, so logB cancels out.
        // At t = b this equals s, matching the linear phase. In the example, (log1.5(70/3.5) + 7)
        // × 50, about 720.
        mDeltaPos = ((float)(System.Math.Log(mDuration, logB) / System.Math.Log(c, logB) + s - System.Math.Log(b, logB) / System.Math.Log(c, logB))) * distRate;
        float tempFinalPos;

        if (movingDirection)
        {
            tempFinalPos = startPos - contentInitPos + mDeltaPos;
            // The target rounds up only when its fractional item count is above .5. For example,
            // 7.195 items gives 71.95 % 10 = 1.95, so it floors to 700 with itemSize 100.
            if ((tempFinalPos / itemSize) * 10 % 10 > 5)
                tempFinalPos = (float)(itemSize * System.Math.Ceiling((tempFinalPos / itemSize)));
            else
                tempFinalPos = (float)(itemSize * System.Math.Floor((tempFinalPos / itemSize)));

            mDeltaPos = tempFinalPos - (startPos - contentInitPos);
            // Inverts the log curve to find when it reaches the snapped distance: t =
            // b·c^(d/distRate − s). For example, 3.5·1.5^(14 − 7) is about 59.8.
            mDuration = (float)(b * System.Math.Pow(c, (mDeltaPos / distRate - s)));
            mFinalPos = startPos + mDeltaPos;


            // The target may not pass the end of the scrollable range.
            if (mFinalPos > contentInitPos + Overflow())
                mFinalPos = contentInitPos + Overflow();
        }
        else
        {
            tempFinalPos = startPos - contentInitPos - mDeltaPos;
            // A backward fling never targets a position before the start.
            if (tempFinalPos < 0)
                tempFinalPos = 0;

            if ((tempFinalPos / itemSize) * 10 % 10 > 5)
                tempFinalPos = (float)(itemSize * System.Math.Ceiling((tempFinalPos / itemSize)));
            else
                tempFinalPos = (float)(itemSize * System.Math.Floor((tempFinalPos / itemSize)));
            mDeltaPos = (startPos - contentInitPos) - tempFinalPos;
            mDuration = (float)(b * System.Math.Pow(c, (mDeltaPos / distRate - s)));
            mFinalPos = startPos - mDeltaPos;
            if (mFinalPos - contentInitPos < 0)
                mFinalPos = contentInitPos;
        }

    }

    private bool ComputeScrollOffset()
    {
        if (mFinished) return false;

        // initTimeRate converts seconds into curve time. With 60, a duration of 59.8 is roughly
        // one real second.
        float curTime = (Time.unscaledTime - mStartTime) * initTimeRate;
        if (curTime < mDuration)
        {
            float distance = 0;
            if (curTime < b)
            {
                // The linear phase runs from 0 to a·b·distRate, where the log phase takes over
                // without a jump.
                distance = a * curTime * distRate;
            }
            else
            {
                distance = (float)((System.Math.Log(curTime, logB) / System.Math.Log(c, logB) + s - System.Math.Log(b, logB) / System.Math.Log(c, logB))) * distRate;
            }


            if (movingDirection)
                mCurPos = mStartPos + distance;
            else
                mCurPos = mStartPos - distance;


            // Hitting either bound pins the position and shortens the duration to now, so the next
            // frame ends the scroll at mFinalPos.
            if (mCurPos < contentInitPos)
            {
                mCurPos = contentInitPos;
                mDuration = curTime;
            }
            else if (mCurPos > contentInitPos + Overflow())
            {
                mCurPos = contentInitPos + Overflow();
                mDuration = curTime;
            }
        }
        else
        {
            // The last frame snaps exactly to the snapped target.
            mCurPos = mFinalPos;
            mFinished = true;
        }
        return true;
    }

    /// <summary>
    /// How far the content is longer than the view along the scroll axis.
    /// </summary>
    private float Overflow()
    {
        Vector2 view = (transform as RectTransform).sizeDelta;
        return vertical ? content.sizeDelta.y - view.y : content.sizeDelta.x - view.x;
    }

    /// <summary>
    /// Returns a 1-based index of the item at the start edge, truncated toward zero. For example,
    /// an offset of 250 with itemSize 100 gives 3.
    /// </summary>
    public int GetIndex()
    {
        int index = 0;
        if (vertical)
            index = (int)((content.transform.localPosition.y - contentInitPos) / itemSize) + 1;
        else
            index = ((int)((contentInitPos - content.transform.localPosition.x) / itemSize)) + 1;

        return index;
    }

    /// <summary>
    /// Inverse of GetIndex. Index 1 is contentInitPos, and each later index moves by itemSize: up
    /// on the vertical axis, left on the horizontal one.
    /// </summary>
    public void SetIndex(int index)
    {
        if (vertical)
            content.transform.localPosition = new Vector3(content.transform.localPosition.x, (index - 1) * itemSize + contentInitPos, content.transform.localPosition.z);
        else
            content.transform.localPosition = new Vector3((1 - index) * itemSize + contentInitPos, content.transform.localPosition.y, content.transform.localPosition.z);
    }
}
}
