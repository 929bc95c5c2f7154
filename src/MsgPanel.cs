/*
 * Collects Unity log messages into a capped list and draws the newest ones in a draggable IMGUI
 * window. Toggle builds the panel object once and afterwards only flips enabled. The log
 * subscription made in Awake stays while the panel is hidden, so messages keep arriving until the
 * object is destroyed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Log viewer. Toggle shows or hides it and creates it on the first call; from then on it keeps
/// the last messages of Application.logMessageReceived, which Debug and ZLogger both raise.
/// </summary>
public class MsgPanel : MonoBehaviour
{
    private const int MaxMessages = 200;
    private const int ShownMessages = 30;
    private const int WinId = 1801172110;

    private static MsgPanel sInstance;

    private List<string> mMessages = new List<string>();
    private Rect mWinRect = new Rect(0, 0, 400, 300);
    /// <summary>
    /// Sized to the whole screen at creation, so dragging works from any point in the window.
    /// </summary>
    private Rect mDragAreaRect = new Rect(0, 0, Screen.width, Screen.height);
    private Vector2 mScrollPos;

    public static void Toggle()
    {
        if (sInstance != null)
        {
            sInstance.enabled = !sInstance.enabled;
        }
        else
        {
            GameObject go = new GameObject("MsgPanel");
            sInstance = go.AddComponent<MsgPanel>();
            DontDestroyOnLoad(go);
        }
    }

    private void Awake()
    {
        Application.logMessageReceived += OnLog;
    }

    private void OnDestroy()
    {
        Application.logMessageReceived -= OnLog;
    }

    private void OnLog(string condition, string stackTrace, LogType type)
    {
        mMessages.Add("[" + type + "] " + condition);
        // Past 200 the oldest entry goes, so the 201st message drops the first.
        if (mMessages.Count > MaxMessages) mMessages.RemoveAt(0);
    }

    private void OnGUI()
    {
        mWinRect = GUILayout.Window(WinId, mWinRect, WinFunc, "消息面板");
    }

    private void WinFunc(int id)
    {
        mScrollPos = GUILayout.BeginScrollView(mScrollPos);
        // Only the last 30 are drawn: with 200 stored, that is indices 170 to 199.
        for (int i = Math.Max(0, mMessages.Count - ShownMessages); i < mMessages.Count; i += 1)
            GUILayout.Label(mMessages[i]);
        GUILayout.EndScrollView();

        GUILayout.BeginHorizontal();
        if (GUILayout.Button("清空")) mMessages.Clear();
        if (GUILayout.Button("关闭")) enabled = false;
        GUILayout.EndHorizontal();
        GUI.DragWindow(mDragAreaRect);
    }
}
