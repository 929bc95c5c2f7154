/*
 * Draws a red label at a fixed rect on every OnGUI call, showing Mono used and heap size and
 * Unity's total allocated and reserved memory in megabytes.
 */
using UnityEngine;

public class ShowMemory : MonoBehaviour
{
    private string mContentFormat = "mono:{0}/{1} heap:{2}/{3}";
    private Rect mDisplayRect = new Rect(600, 10, 300, 50);
    private GUIStyle mGUIStyle;
    static int OneMB = 1024 * 1024;
	// Use this for initialization
	void Start () {
        mGUIStyle = new GUIStyle();
        mGUIStyle.fontSize = 18;
        mGUIStyle.alignment = TextAnchor.UpperLeft;
        mGUIStyle.fixedWidth = 300;
        mGUIStyle.normal.background = null;
        mGUIStyle.normal.textColor = new Color(1, 0, 0);
    }

    void OnGUI()
    {
        // Integer division truncates, so 5.9 MB displays as 5.
        string content = string.Format(mContentFormat,
            UnityEngine.Profiling.Profiler.GetMonoUsedSize() / OneMB,
            UnityEngine.Profiling.Profiler.GetMonoHeapSize() / OneMB,
            UnityEngine.Profiling.Profiler.GetTotalAllocatedMemory() / OneMB,
            UnityEngine.Profiling.Profiler.GetTotalReservedMemory() / OneMB);
        GUI.Label(mDisplayRect, content, mGUIStyle);
    }
}
