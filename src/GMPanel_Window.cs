/*
 * The GM panel itself: a singleton MonoBehaviour that draws an IMGUI window and holds a tree of
 * GMNode menus, which AddItem builds from slash-separated paths. Toggle creates, shows or hides
 * the panel, and Start builds the tree through AddGMItems. OnGUI draws either a small expand
 * button or the window; WinFunc then draws the input row, the result label, and either the item
 * list or a custom item GUI. ExecuteCurNode splits the input into mCurArgs before any callback
 * runs, which is how every command reads its parameters.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Zero.ZeroXLua;
using XLua;
using System;
using System.Collections.Generic;
using Zero.TelnoLio.Base;
using Zero.TelnoLio.Network;
using Zero.TelnoLio.Misc;
using Zero.ZeroProtocol;
using Zero.TelnoLio.Utility;
using Itween = Zero.TelnoLio.Itween;
using Zero.ZeroXLua.GAME;
using System.Reflection;

public partial class GMPanel : MonoBehaviour
{
    #region 字段

    // 窗口相关
    private const float DefaultWinWidth = 300;
    private const float DefaultWinHeight = 300;
    /// <summary>
    /// Fixed window ID for GUILayout.Window, which must be unique among IMGUI windows drawn in the
    /// same frame.
    /// </summary>
    private int mWinId = 1801172109;
    private string mTitle = "GM 面板";
    private float mWinWidth = DefaultWinWidth;
    private float mWinHeight = DefaultWinHeight;
    private Rect mWinRect = new Rect(0, 0, DefaultWinWidth, DefaultWinHeight);
    /// <summary>
    /// Drag region passed to GUI.DragWindow. The screen size is read once at construction, so later
    /// resolution changes do not resize it.
    /// </summary>
    private Rect mDragAreaRect = new Rect(0, 0, Screen.width, Screen.height);
    private bool mShrink = false;
    /// <summary>
    /// Position of the collapsed button. WinFunc copies the window's x and y into it when
    /// collapsing.
    /// </summary>
    private Rect mShrinkRect = new Rect(0, 0, 48, 27);
    private bool mFullScreen = false;

    private static GMPanel sInstance;
    private Vector2 mScrollPos;

    // 数据相关
    private GMNode mRootNode;
    private GMNode mCurNode;
    private GMItem mCurItem;

    private string mCurInput;
    /// <summary>
    /// Filled by ExecuteCurNode from mCurInput split on single spaces. Index 0 is the command word,
    /// so parameters start at index 1, and repeated spaces produce empty entries that shift later
    /// arguments.
    /// </summary>
    private string[] mCurArgs;
    private string mCurResult;

    /// <summary>
    /// Index into mCurNode.items of the selected item, or -1 when none is selected; it is reset
    /// whenever the node changes.
    /// </summary>
    private int mCurItemIndex = -1;
    /// <summary>
    /// Parents of mCurNode, pushed when a child node is opened and popped by the back button.
    /// </summary>
    private List<GMNode> mNodeStack;

    // 性能相关

    // Renderer
    private bool mEnableRenderers = true;
    private HashSet<Renderer> mRenderers = new HashSet<Renderer>();

    // Canvas
    private bool mEnableCanvas = true;
    private HashSet<Canvas> mCanvases = new HashSet<Canvas>();

    // Light
    private bool mEnableLights = true;
    private HashSet<Light> mLights = new HashSet<Light>();

    private LightmapData[] mLightmapDatas;

    // Script
    private bool mEnableScriptPlayerUpdate = true;
    private bool mEnableScriptCrossWallUpdate = true;
    private bool mEnableScriptAct = true;

    // Audio
    public bool EnableAudioSource = true;

    // Hero
    private bool mEnableHeroColliders = true;
    private bool mEnableHeroGameObject = true;
    private bool mActiveHeroBoneRoot = true;
    private bool mActiveHeroSlot = true;

    // Scene
    private bool mEnableSceneItemRoot = true;

    // ShdowMask && DepthTexture
    private DepthTextureMode mDepthTextureMode;

    // Light
    private bool mEnableShadow = true;
    private bool mEnablePostEffects = true;
    private bool mEnableLightProbe = true;

    // Sky
    private bool mLoadSEffect = true;

    // GPU
    private bool hasscale = false;
    private int oldwidth;
    private int oldheight;

    // 离线模式

    // Job
    private string[] mJobTexts = new string[] { "战士", "法师", "牧师" };
    private int mJobSelected = 0;

    // Cloth
    private string[] mClothTexts = new string[] { "默认", "盛夏", "旧日" };
    private int mClothSelected = 0;

    // Wing
    private bool mWithWing = false;

    // Pet
    private bool mWithPet = false;

    // AI
    private bool mCloseAI = true;

    /// <summary>
    /// Both properties fetch the current Lua global table on every access.
    /// </summary>
    LuaTable mLuaG { get { return MMO.LuaModule.CurEnvGlobal(); } }
    LuaTable mMapCourse { get { return mLuaG.Get<LuaTable>("MapCourse"); } }

    // render textures
    Dictionary<Camera, RenderTexture> mRenderTextures;

    // Render
    private bool mRenderBuildings = true;
    private bool mRenderNonHeroMains = true;
    private bool mRenderEffects = true;
    private bool mRenderSEffects = true;
    private bool mRenderTexts = true;

    #endregion 字段

    #region 属性

    public static GMPanel instance { get { return sInstance; } }

    #endregion 属性

    #region 方法

    // 公开方法

    public static void Toggle()
    {
        if (sInstance != null)
        {
            // When the panel is enabled and collapsed, Toggle only expands it. Otherwise it flips
            // enabled, so a shown panel is hidden and a hidden one reappears expanded or collapsed
            // as it was left.
            if (sInstance.enabled && sInstance.mShrink)
            {
                sInstance.mShrink = false;
                sInstance.UpdateEventSys();
            }
            else
            {
                sInstance.enabled = !sInstance.enabled;
            }
        }
        else
        {
            // The first call creates a GameObject holding the single instance, and
            // DontDestroyOnLoad keeps it, with its flags, across scene loads.
            GameObject go = new GameObject();
            go.name = "GMPanel";
            sInstance = go.AddComponent<GMPanel>();
            DontDestroyOnLoad(go);
        }

        // Runs after every branch so the EventSystem matches the new enabled and shrink state. The
        // expand branch calls it twice with the same result.
        sInstance.UpdateEventSys();
    }

    /// <summary>
    /// Game input is allowed only when the full window is not being drawn, that is when the panel
    /// is disabled or collapsed.
    /// </summary>
    public bool enableInput { get { return !enabled || mShrink; } }

    // 私有方法
    private void AddGMItems()
    {
        // Each group adds its entries to the single tree rooted at mRootNode, which Start must
        // create before this runs.
        AddGMItems_Offline();
        AddGMItems_Performance();
        AddGMItems_Graphics();

        AddItem("其它/清理 PlayerPrefs", ClearPlayerPrefs);

        AddItem("其它/信息/打印显卡信息", PrintGraphicsInfos);
        AddItem("其它/信息/打印系统信息", PrintType<SystemInfo>);

        AddGMItems_Test();
    }

    private void Start()
    {
        // The tree root and the node stack must exist before AddGMItems, which walks from
        // mRootNode.
        mRootNode = new GMNode();
        mCurNode = mRootNode;

        mCurInput = "";
        SetCurResult("");
        mNodeStack = new List<GMNode>();

        AddGMItems();
    }

    private void OnGUI()
    {
        // On mobile the whole IMGUI matrix is scaled by dpi/150, so at 300 dpi every control is
        // drawn twice as large. On other platforms the matrix is left unchanged.
        ScaleOnMobile();

        if (mShrink)
        {
            if (GUI.Button(mShrinkRect, "展开")) { mShrink = false; UpdateEventSys(); }
        }
        else
        {
            // GUILayout.Window returns the possibly dragged rect, which is stored so the position
            // persists between frames.
            mWinRect = GUILayout.Window(mWinId, mWinRect, WinFunc, mTitle);
            GUI.Box(mWinRect, "");
        }
    }

    void WinFunc(int id)
    {
        UserWinFunc();

        GUILayout.BeginHorizontal();

        // Collapsing places the expand button at the window's current top-left corner.
        if (GUILayout.Button("收起"))
        {
            mShrink = true;
            mShrinkRect.x = mWinRect.x;
            mShrinkRect.y = mWinRect.y;
            UpdateEventSys();
        }

        if (GUILayout.Button(mFullScreen ? "小屏" : "全屏"))
        {
            mFullScreen = !mFullScreen;
            if (mFullScreen)
            {
                // Full screen replaces the rect entirely. Leaving it keeps the current position
                // and only resets the size to 300 by 300.
                mWinRect = new Rect(0, 0, Screen.width, Screen.height);
            }
            else
            {
                mWinRect.width = DefaultWinWidth;
                mWinRect.height = DefaultWinHeight;
            }
        }

        if (GUILayout.Button("关闭"))
        {
            enabled = false;
            UpdateEventSys();
        }

        if (GUILayout.Button("返回"))
        {
            // Back first leaves a custom item GUI. Only when none is open does it pop to the
            // parent node, and at the root it just clears the input.
            if (mCurItem != null)
            {
                mCurItem = null;
            }
            else if (mNodeStack.Count > 0)
            {
                int index = mNodeStack.Count - 1;
                mCurNode = mNodeStack[index];
                mNodeStack.RemoveAt(index);
            }

            mCurInput = "";
            mCurItemIndex = -1;
        }

        GUILayout.EndHorizontal();
        // Called last so the buttons above get their clicks before the drag area takes mouse
        // events.
        GUI.DragWindow(mDragAreaRect);
    }

    void UserWinFunc()
    {
        GUILayout.BeginHorizontal();
        mCurInput = GUILayout.TextArea(mCurInput);

        if (GUILayout.Button("执行"))
        {
            // 执行当前节点
            if (mCurItem != null || mCurItemIndex != -1)
                ExecuteCurNode();
            else
                SendNetMsg();
        }

        GUILayout.EndHorizontal();

        // The label is hidden only right after ExecuteCurNode clears the text. SetCurResult always
        // leaves at least the time prefix.
        if (mCurResult.Length > 0)
            GUILayout.Label(mCurResult);

        mScrollPos = GUILayout.BeginScrollView(mScrollPos);

        if (mCurItem != null)
        {
            mCurItem.onGUICallback();
        }
        else
        {
            if (mCurNode != null)
            {
                List<GMItem> items = mCurNode.items;
                for (int i = 0; i < items.Count; i += 1)
                {
                    GMItem item = items[i];
                    if (GUILayout.Button(item.name))
                    {
                        // Clicking an item copies its default input into the text box. INSTANT_BTN
                        // items run at once, while others store their index and wait for the
                        // execute button.
                        mCurInput = item.defaultInput;
                        // Items with a GUI callback become mCurItem, so ExecuteCurNode runs their
                        // executeCallback directly instead of going through the node.
                        if (item.onGUICallback != null) mCurItem = item;

                        if (item.type == GMItemType.INSTANT_BTN)
                            ExecuteCurNode(i);
                        else
                        {
                            mCurItemIndex = i;
                            SetCurResult("");
                        }
                    }
                }

                List<GMNode> children = mCurNode.children;
                for (int i = 0; i < children.Count; i += 1)
                {
                    // Child buttons are numbered by position and marked with '/...' to set them
                    // apart from items.
                    if (GUILayout.Button(i + " " + children[i].name + "/..."))
                    {
                        mNodeStack.Add(mCurNode);
                        mCurNode = children[i];
                        mCurItemIndex = -1;
                    }
                }
            }
        }

        GUILayout.EndScrollView();
    }

    private void AddItem(string menu, Action executeCallback, string defaultInput = null, Action onGUICallback = null)
    {
        // The last path segment is the item name, and every earlier segment is a node created on
        // first use. For example, 'A/B/C' puts item C under node B under node A.
        string[] items = menu.Split('/');

        GMNode curNode = mRootNode;
        for (int i = 0, iend = items.Length - 1; i < iend; i += 1)
        {
            curNode = curNode.AddChildIfNeed(items[i]);
        }
        curNode.AddItem(menu, items[items.Length - 1], executeCallback, defaultInput, onGUICallback);
    }

    private void SendNetMsg()
    {
        if (mCurInput.Length > 0)
        {
        }
        else
        {
            mCurResult = "请输入 GM 指令";
        }
    }

    private void ClearPlayerPrefs()
    {
        PlayerPrefs.DeleteAll();
    }

    private void ToogleComps<T>(HashSet<T> comps, bool enable) where T : Behaviour
    {
        // Applies one state to every live component in the set. An empty set reports that nothing
        // was found instead of the state.
        if (comps.Count > 0)
        {
            foreach (T comp in comps)
            {
                if (comp != null) comp.enabled = enable;
            }
            SetCurResult("执行完毕，当前：" + enable);
        }
        else
        {
            SetCurResult("没有找到组件");
        }
    }

    private void ToogleCanvases()
    {
        Collect(mCanvases);
        mEnableCanvas = !mEnableCanvas;
        ToogleComps(mCanvases, mEnableCanvas);
        mCurResult = "当前状态：" + mEnableCanvas;
    }

    private void ToogleRenderers()
    {
        Collect(mRenderers);
        mEnableRenderers = !mEnableRenderers;
        foreach (Renderer mr in mRenderers)
            mr.enabled = mEnableRenderers;
        mCurResult = "当前状态：" + mEnableRenderers;
    }

    // 打印显卡相关的 SystemInfo 属性
    private void PrintGraphicsInfos()
    {
        // Property getters are found as parameterless static methods whose name contains get_.
        // Only those containing lowercase 'graphics' are printed, such as graphicsDeviceName.
        BindingFlags flags = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
        MethodInfo[] methods = typeof(SystemInfo).GetMethods(flags);
        foreach (MethodInfo method in methods)
        {
            if (method.GetParameters().Length > 0) continue;
            if (method.Name.IndexOf("get_") == -1) continue;

            string propName = method.Name.Replace("get_", "");
            if (propName.IndexOf("graphics") != -1)
                mCurResult += propName + ": " + method.Invoke(null, null) + "\n";
        }
        // The text is appended to mCurResult, so it also shows on the panel, and it is written to
        // the log at error level.
        ZLogger.Error(mCurResult);
    }

    // 打印类型的所有静态属性
    private void PrintType<T>()
    {
        // Uses the same getter scan as PrintGraphicsInfos but without the name filter. The full
        // list goes only to the log, and the panel shows a short notice.
        string typeName = typeof(T).Name;
        BindingFlags flags = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
        MethodInfo[] methods = typeof(T).GetMethods(flags);
        string result = "";
        foreach (MethodInfo method in methods)
        {
            if (method.GetParameters().Length > 0) continue;
            if (method.Name.IndexOf("get_") == -1) continue;

            string propName = method.Name.Replace("get_", "");
            result += typeName + "." + propName + ": " + method.Invoke(null, null) + "\n";
        }
        ZLogger.Error(result);
        mCurResult = "已经打印到日志";
    }

    private void SetCurResult(string val)
    {
        // Every result gets a bracketed local-time prefix. Passing empty or null leaves only the
        // prefix, which still has non-zero length, so the label shows.
        mCurResult = "[" + DateTime.Now.ToLongTimeString() + "] ";
        if (!string.IsNullOrEmpty(val))
            mCurResult += val;
    }

    private void ExecuteCurNode(int index = -1)
    {
        // Arguments are split before any callback so each command can read mCurArgs. Clearing
        // mCurResult lets the end of this method tell whether the callback set a message.
        mCurArgs = mCurInput.Split(' ');
        mCurResult = "";

        if (mCurItem != null)
        {
            mCurItem.executeCallback();
        }
        else
        {
            // An index passed in from an instant button overrides the stored one.
            if (index != -1) mCurItemIndex = index;

            if (mCurItemIndex != -1)
                mCurNode.Execute(mCurItemIndex, mCurInput);
            else
                SetCurResult("执行失败：mCurItemIndex == -1");
        }

        // Callbacks that report nothing get a generic timestamped finished message.
        if (string.IsNullOrEmpty(mCurResult))
            SetCurResult("执行完毕");
    }

    private bool CheckArgsLen(int len)
    {
        // The count includes the command word, so CheckArgsLen(2) requires one parameter.
        if (mCurArgs.Length < len)
        {
            mCurResult = "指令错误参数错误";
            return false;
        }
        return true;
    }

    // 收集场景中的对象，并剔除已销毁的
    private void Collect<Obj>(HashSet<Obj> set) where Obj : UnityEngine.Object
    {
        // New live objects are added first. Destroyed Unity objects compare equal to null through
        // Unity's overloaded ==, and they are removed in a second pass because removing while
        // iterating the HashSet would throw.
        Obj[] objs = FindObjectsOfType<Obj>();
        foreach (Obj obj in objs)
        {
            if (obj != null && !set.Contains(obj)) set.Add(obj);
        }

        List<Obj> removes = new List<Obj>();
        foreach (Obj obj in set)
        {
            if (obj == null) removes.Add(obj);
        }
        foreach (Obj obj in removes)
            set.Remove(obj);
    }

    private void EnableComponent<T>(bool value) where T : Behaviour
    {
        // Only active components are found, so objects that are inactive now keep their old state.
        T[] comps = FindObjectsOfType<T>();
        for (int i = 0; i < comps.Length; i += 1)
            comps[i].enabled = value;
    }

    private void ScaleOnMobile()
    {
        if (Application.isMobilePlatform)
        {
            float scale = Screen.dpi / 150f;
            GUI.matrix = Matrix4x4.Scale(new Vector3(scale, scale, scale));
        }
    }

    private void UpdateEventSys()
    {
        EventSystem evtSys = FindObjectOfType<EventSystem>();
        // With no EventSystem in the scene nothing happens. Otherwise the EventSystem is enabled
        // exactly when enableInput holds.
        if (evtSys != null) evtSys.enabled = enableInput;
    }

    private void AddGMItems_Graphics()
    {
        AddItem("图形/场景/统一材质（看 Batches 消耗）", UnifySceneMaterials);
        AddItem("图形/场景/简化模型（看三角片消耗）", SimplifySceneMeshs);

        AddItem("图形/场景/Shader/切换到 Texture", SetSceneShader_Texture);
        AddItem("图形/场景/Shader/切换到 TextureColor", SetSceneShader_TextureColor);
        AddItem("图形/场景/Shader/切换到 TextureFog", SetSceneShader_TextureFog);
        AddItem("图形/场景/Shader/切换到 TextureColorFog", SetSceneShader_TextureColorFog);
        AddItem("图形/场景/Shader/切换到 LegacyDiffuse", SetSceneShader_LegacyDiffuse);
        AddItem("图形/场景/Shader/打印使用到的 Shader", PrintUsingShaders);

        AddItem("图形/场景/光效/设置雾效", SetFog, "SetFog 1 0 100");
        AddItem("图形/场景/光效/打开或关闭 Lightmap", ToggleLightmaps);
        AddItem("图形/场景/光效/是否有 LightmapDatas?", HasLightmapDatas);
        AddItem("图形/场景/光效/光源开关", ToogleLights);
        AddItem("图形/场景/光效/阴影开关", ToogleShadow);
        AddItem("图形/场景/光效/探头开关", ToogleLightProbe);

        AddItem("图形/场景/设置镜头远截面", SetSceneCameraFarPanel, "SetSceneCameraFarPanel 150");

        AddItem("图形/GPU/设置分辨率", SetResolution, "SetResolution 0.5");
        AddItem("图形/GPU/反锯齿质量", SetAALv, "SetAALv 4");
        AddItem("图形/GPU/贴图质量", SetMasterTextureLv, "SetMasterTextureLv 0");
        AddItem("图形/GPU/切换垂直同步", SwitchVSync);

        AddItem("图形/其它/深度贴图开关", ToogleDepthTexture);
    }

    private void SetSceneShader_Texture() { SetShader(null, "Shader/Scene/Scene_Texture"); }
    private void SetSceneShader_TextureColor() { SetShader(null, "Shader/Scene/Scene_Texture_Color"); }
    private void SetSceneShader_TextureFog() { SetShader(null, "Shader/Scene/Scene_Texture_Fog"); }
    private void SetSceneShader_TextureColorFog() { SetShader(null, "Shader/Scene/Scene_Texture_Color_Fog"); }
    private void SetSceneShader_LegacyDiffuse() { SetShader(null, "Shader/Legacy-Diffuse"); }
    private void SetShader(Transform trans, string shaderPath)
    {
        if (trans == null)
        {
            mCurResult = "错误";
        }
    }

    // 打印使用到的 Shader
    private void PrintUsingShaders()
    {
        // Materials are gathered in a set first, so a material shared by many renderers is logged
        // once. Null slots in sharedMaterials are skipped.
        Renderer[] mrs = FindObjectsOfType<Renderer>();
        HashSet<Material> mats = new HashSet<Material>();
        foreach (Renderer mr in mrs)
        {
            Material[] current = mr.sharedMaterials;
            foreach (Material mat in current)
            {
                if (mat != null) mats.Add(mat);
            }
        }
        foreach (Material mat in mats)
        {
            string shaderName = mat.shader != null ? mat.shader.name : "null";
            ZLogger.Error("Mat: " + mat.name + ", Shader: " + shaderName);
        }
    }

    private void UnifySceneMaterials()
    {
        Shader shader = Shader.Find("Diffuse");
        if (shader == null)
        {
            mCurResult = "错误，找不到 UI/Default Shader";
            return;
        }

        Material mat = new Material(shader);
        mat.mainTexture = new Texture2D(1024, 1024);
    }

    // 简化所有模型为正方体
    private void SimplifySceneMeshs()
    {
        // A temporary primitive supplies the cube mesh. It is destroyed at the end, while the mesh
        // it shared stays assigned to the filters.
        GameObject go = GameObject.CreatePrimitive(PrimitiveType.Cube);
        Mesh cubeMesh = go.GetComponent<MeshFilter>().sharedMesh;
        MeshFilter[] mfs = FindObjectsOfType<MeshFilter>();

        foreach (MeshFilter mf in mfs)
        {
            Renderer mr = mf.GetComponent<Renderer>();
            // A mesh without a renderer has no bounds to fit the cube to.
            if (mr == null) continue;
            // 跳过天空盒
            if (mr.sharedMaterial != null && mr.sharedMaterial.shader.name.ToLower().IndexOf("skybox") != -1)
            {
                continue;
            }

            // 根据目标物件的 AABB 调整 transform
            Transform trans = mf.transform;
            // The cube is centered on the renderer's bounds center, with the bounds size as scale.
            // Because the cube is one unit per side, bounds of 2 by 1 by 4 give a scale of (2, 1,
            // 4).
            trans.localPosition = mr.bounds.center;
            trans.localEulerAngles = Vector3.zero;
            trans.localScale = mr.bounds.size;
            mf.sharedMesh = cubeMesh;
        }
        Destroy(go);
    }

    private void ToogleLightProbe()
    {
        Collect(mRenderers);
        mEnableLightProbe = !mEnableLightProbe;
        foreach (Renderer mr in mRenderers)
        {
            if (mr != null) mr.useLightProbes = mEnableLightProbe;
        }
        SetCurResult("设置完毕，当前：" + mEnableLightProbe);
    }

    private void ToggleLightmaps()
    {
        // A null or empty lightmap array counts as off, and the next call restores the array saved
        // when lightmaps were turned off.
        if (ArrayUtil.IsNullOrEmpty(LightmapSettings.lightmaps))
        {
            LightmapSettings.lightmaps = mLightmapDatas;
            mCurResult = "Lightmap 已打开";
        }
        else
        {
            mLightmapDatas = LightmapSettings.lightmaps;
            LightmapSettings.lightmaps = null;
            mCurResult = "Lightmap 已关闭";
        }
    }

    private void HasLightmapDatas()
    {
        if (ArrayUtil.IsNullOrEmpty(LightmapSettings.lightmaps))
            mCurResult = "没有 LightmapDatas";
        else
            mCurResult = "有 LightmapDatas";
    }

    private void ToogleLights()
    {
        Collect(mLights);

        mEnableLights = !mEnableLights;
        ToogleComps(mLights, mEnableLights);
    }

    private void ToogleShadow()
    {
        Collect(mLights);

        mEnableShadow = !mEnableShadow;
        foreach (Light light in mLights)
            light.shadows = mEnableShadow ? LightShadows.Soft : LightShadows.None;
        SetCurResult("设置完毕，当前：" + mEnableShadow);
    }

    void SetSceneCameraFarPanel()
    {
    }

    private void SetResolution()
    {
        float scale;
        if (!CheckArgsLen(2) || !float.TryParse(mCurArgs[1], out scale))
        {
            mCurResult = "指令错误参数错误";
            return;
        }
        // The first call saves the current resolution and applies it scaled, so 0.5 on 1920x1080
        // gives 960x540. The next call restores the saved size whatever the argument, and the two
        // alternate on every call.
        int width = oldwidth;
        int height = oldheight;
        if (!hasscale)
        {
            oldwidth = Screen.currentResolution.width;
            oldheight = Screen.currentResolution.height;
            width = (int)(Screen.currentResolution.width * scale);
            height = (int)(Screen.currentResolution.height * scale);
            hasscale = true;
        }
        else
        {
            hasscale = false;
        }
        Screen.SetResolution(width, height, true);
    }

    private void SetAALv()
    {
        int lv;
        if (!CheckArgsLen(2) || !int.TryParse(mCurArgs[1], out lv))
        {
            mCurResult = "指令错误参数错误";
            return;
        }

        // The value is written as given and then read back for the message, so the label shows the
        // value Unity holds.
        QualitySettings.antiAliasing = lv;
        SetCurResult("设置完毕，当前：" + QualitySettings.antiAliasing);
    }

    #endregion 方法
}
