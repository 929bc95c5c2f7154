/*
 * Draws a small IMGUI debug menu whose buttons toggle the message, GM and performance panels or
 * hide the menu. Init creates one persistent instance only if none exists. Start reads the saved
 * visibility and sizes the layout for the screen's DPI. Visibility flips on a two-finger hold of
 * over a second or, off mobile, the Insert key, and each change is written to PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Zero.TelnoLio.Base;

/// <summary>
/// 适用于包括移动端的DebugMgr
/// </summary>
public class DebugMgr : MonoBehaviour
{
	public static string serverName { get; set; }

	static public void Init()
	{
		var mgr = FindObjectOfType<DebugMgr>();
		if (mgr == null)
		{
			GameObject go = new GameObject("DebugMgr");
			DontDestroyOnLoad(go);
			go.AddComponent<DebugMgr>();
		}
	}

	#region Debug相关
	const string PrefKey_DisplayDebugMgr = "DisplayDebugMgr";
	bool mDisplay = false;

	float mDoubleTouchTimer = 0;

	bool mToggleSubItems = false;
	EventSystem mEventSystem = null;
	GUILayoutOption mBtnHeight = null;
	GUILayoutOption mExpandWidthFalse = null;

	float mDpiFactor;
	float mSpaceNum;

	void Start ()
	{
		serverName = "GM";

		// Mobile starts hidden and desktop starts visible until a choice has been saved.
		mDisplay = PlayerPrefs.GetInt(PrefKey_DisplayDebugMgr, Application.isMobilePlatform ? 0 : 1) == 1;

		mEventSystem = FindObjectOfType<EventSystem>();
		mBtnHeight = GUILayout.Height(50);
		mExpandWidthFalse = GUILayout.ExpandWidth(false);
		// Example: a 400 dpi phone gives a factor of 2, so the GUI is drawn at double scale.
		mDpiFactor = Application.isMobilePlatform ? (Screen.dpi / 200f) : 1f;

		// Screen.height / 2 is integer division: a height of 1080 with factor 2 gives 540 / 2 +
		// 100 = 370 scaled units, drawn 740 pixels down.
		mSpaceNum = Screen.height / 2 / mDpiFactor + 100;
	}

	void Update()
	{
		if( Input.touchCount == 2 )
		{
			// Once the timer passes one second it toggles and stops counting, so one long hold
			// toggles only once; lifting or adding a finger resets it.
			if( mDoubleTouchTimer < 1f )
			{
				mDoubleTouchTimer += Time.deltaTime;

				if( mDoubleTouchTimer > 1f )
					ToggleDisplay();
			}
		}
		else
			mDoubleTouchTimer = 0;

		// Unix、Windows、Mac 快捷键
		if( !Application.isMobilePlatform )
		{
			if( Input.GetKeyUp(KeyCode.Insert) )
			ToggleDisplay();
			else if( Input.GetKeyUp(KeyCode.Home) )
				MsgPanel.Toggle();
			else if( Input.GetKeyUp(KeyCode.PageUp) )
				GMPanel.Toggle();
			else if( Input.GetKeyUp(KeyCode.Delete) )
				PerformanceGraph.Toogle();
		}
	}

	void OnGUI()
	{
		if (!mDisplay)
			return;

		// The scale matrix must be reset before leaving OnGUI, on the early return when the submenu
		// is closed too.
		if (Application.isMobilePlatform)
			GUI.matrix = Matrix4x4.Scale(new Vector3(mDpiFactor,mDpiFactor,mDpiFactor));

		GUILayout.Space(mSpaceNum);
		GUILayout.BeginVertical();
		GUILayout.EndVertical();

		GUILayout.BeginHorizontal();
		if (GUILayout.Button(serverName, mBtnHeight, mExpandWidthFalse))
			ToogleSubItems();
		if (!mToggleSubItems)
		{	
			GUILayout.EndHorizontal();
			if( Application.isMobilePlatform )
				GUI.matrix = Matrix4x4.identity;
			return;
		}
		OnGUI_DebugBtns();
		GUILayout.EndHorizontal();

		if( Application.isMobilePlatform )
			GUI.matrix = Matrix4x4.identity;
	}

	void OnGUI_DebugBtns()
	{
		if( ToggleOffIfClick("消息面板") )
			MsgPanel.Toggle();
		
		if( ToggleOffIfClick("GM 面板") )
			GMPanel.Toggle();
		
		if( ToggleOffIfClick("性能视图") )
			PerformanceGraph.Toogle();
		
		if( ToggleOffIfClick("屏蔽") )
			ToggleDisplay();
	}

	bool ToggleOffIfClick(string name)
	{
		if (GUILayout.Button(name, mBtnHeight, mExpandWidthFalse))
		{
			ToogleSubItems();
			return true;
		}
		return false;
	}
	
	void ToggleDisplay()
	{
		mDisplay = !mDisplay;
		PlayerPrefs.SetInt(PrefKey_DisplayDebugMgr, mDisplay ? 1 : 0);
	}

	void ToogleSubItems()
	{
		mToggleSubItems = !mToggleSubItems;
		// uGUI input is switched off while the submenu is open and back on when it closes.
		mEventSystem.enabled = !mToggleSubItems;
	}
	#endregion
}
