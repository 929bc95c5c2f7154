using System.Diagnostics;
using System.Text;
using UnityEngine;

/// <summary>
/// On-screen frame-time graph. Toogle shows or hides it and creates it on the first call. A frame
/// lasts from one OnFirstPreCull to the next; PerformanceGraphFirstCamera reports it from the
/// first camera to render, and the graph puts that component on the camera itself.
/// </summary>
public class PerformanceGraph : MonoBehaviour
{
    private const int SampleCount = 60;
    private const string Bars = "▁▂▃▄▅▆▇█";

    private static PerformanceGraph sInstance;

    private float[] mSamples = new float[SampleCount];
    private int mNext;
    private int mCount;
    private Stopwatch mClock = Stopwatch.StartNew();
    private double mLastPreCull = -1;
    private PerformanceGraphFirstCamera mHook;
    private Rect mTextRect = new Rect(10, 10, 400, 25);
    private Rect mGraphRect = new Rect(10, 35, 400, 25);
    private GUIStyle mStyle;

    public static void Toogle()
    {
        if (sInstance != null)
        {
            sInstance.enabled = !sInstance.enabled;
        }
        else
        {
            GameObject go = new GameObject("PerformanceGraph");
            sInstance = go.AddComponent<PerformanceGraph>();
            DontDestroyOnLoad(go);
        }
    }

    public static void OnFirstPreCull()
    {
        if (sInstance != null && sInstance.enabled)
            sInstance.Sample();
    }

    private void Sample()
    {
        double now = mClock.Elapsed.TotalMilliseconds;
        if (mLastPreCull >= 0)
        {
            mSamples[mNext] = (float)(now - mLastPreCull);
            mNext = (mNext + 1) % SampleCount;
            if (mCount < SampleCount) mCount += 1;
        }
        mLastPreCull = now;
    }

    private void Start()
    {
        mStyle = new GUIStyle();
        mStyle.fontSize = 18;
        mStyle.normal.textColor = new Color(0, 1, 0);
    }

    private void OnDisable()
    {
        // The time spent hidden is not a frame.
        mLastPreCull = -1;
    }

    private void Update()
    {
        if (mHook != null) return;
        // The first camera to render is the one with the lowest depth.
        Camera first = null;
        foreach (Camera cam in Camera.allCameras)
        {
            if (first == null || cam.depth < first.depth) first = cam;
        }
        if (first != null)
            mHook = first.GetComponent<PerformanceGraphFirstCamera>() ?? first.gameObject.AddComponent<PerformanceGraphFirstCamera>();
    }

    private void OnGUI()
    {
        if (mCount == 0)
        {
            GUI.Label(mTextRect, "FPS --", mStyle);
            return;
        }

        float sum = 0;
        float max = 0;
        for (int i = 0; i < mCount; i += 1)
        {
            float ms = mSamples[(mNext - mCount + i + SampleCount) % SampleCount];
            sum += ms;
            max = Mathf.Max(max, ms);
        }
        float avg = sum / mCount;

        // One bar per frame, the longest frame is the full height.
        StringBuilder graph = new StringBuilder();
        for (int i = 0; i < mCount; i += 1)
        {
            float ms = mSamples[(mNext - mCount + i + SampleCount) % SampleCount];
            graph.Append(Bars[max > 0 ? (int)(ms / max * (Bars.Length - 1)) : 0]);
        }

        GUI.Label(mTextRect, string.Format("FPS {0:F1}  帧 {1:F1} ms  最大 {2:F1} ms", 1000f / avg, avg, max), mStyle);
        GUI.Label(mGraphRect, graph.ToString(), mStyle);
    }
}
