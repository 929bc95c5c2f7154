/*
 * Registers the performance menu and implements its commands. These are toggles that flip a panel
 * flag or an enable state across matching scene objects found with FindObjectsOfType, destroy
 * commands that remove objects or components, object counters, frame-rate and physics-step
 * setters, and timing loops for physics queries. Most toggles keep their state in GMPanel fields
 * so the next call inverts it, while some read the current state from the first matching object
 * instead. Several toggles only flip a flag and report it. Results reach the panel through
 * SetCurResult or by writing mCurResult directly.
 */
using Itween = Zero.TelnoLio.Itween;
using MapGrid = Zero.TelnoLio.MapGrid;
using MapGrids = Zero.TelnoLio.MapGrids;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using System.IO.Compression;
using System.Collections.Generic;
using System;
using Zero.TelnoLio.Base;
using Zero.TelnoLio;
using Zero.TelnoLio.IO;
using Zero.TelnoLio.Network;
using Zero.TelnoLio.Utility;
using Zero.ZeroProtocol;
using Zero.TelnoLio.Misc;

partial class GMPanel
{
    private void AddGMItems_Performance()
    {
        // 开关
        AddItem("性能/开关/镜头/场景镜头", ToogleSceneCamera);
        AddItem("性能/开关/镜头/UI 镜头", ToogleUICamera);
        AddItem("性能/开关/裁剪剔除/遮挡剔除", ToogleOcclusionCulling);
        AddItem("性能/开关/渲染/建筑渲染", ToogleRenderBuildings);
        AddItem("性能/开关/渲染/特效渲染（所有）", ToggleRenderEffect);
        AddItem("性能/开关/渲染/特效渲染（SEffect）", ToogleRenderSEffect);
        AddItem("性能/开关/渲染/文本渲染", ToogleRenderText);
        AddItem("性能/开关/渲染/天空盒渲染", ToogleRenderSkybox);
        AddItem("性能/开关/渲染/蒙皮渲染", ToogleSkinnedMeshRenderer);
        AddItem("性能/开关/渲染/蒙皮离屏更新", ToogleSkinnedMeshRendererUpdateWhenOffScreen);
        AddItem("性能/开关/渲染/渲染纹理", ToogleRenderTextures);
        AddItem("性能/开关/特效/SEffect 加载开关", ToggleLoadSEffect);
        AddItem("性能/开关/SceneItemRoot 开关", ToogleSceneItemRoot);
        AddItem("性能/开关/脚本/PlayerUpdate 开关", ToogleScriptPlayerUpdate);
        AddItem("性能/开关/脚本/CrossWallUpdate 开关", ToogleScriptCrossWallUpdate);
        AddItem("性能/开关/脚本/Act 开关", ToogleScriptAct);
        AddItem("性能/开关/AudioSource 开关", ToogleAudioSource);

        // 资源
        AddItem("性能/动作/设置 BlendWeights Bones", SetBlendWeightsBones, "SetBlendWeightsBones 1");
        AddItem("性能/动作/设置 Animator 裁剪模式", SetAnimatorCullMode, "SetAnimatorCullMode 0");

        // Default inputs give the round count, the distance and an All= field. The measure methods
        // only check that field for a '1', so All=1 selects the RaycastAll or SphereCastAll path.
        AddItem("性能/物理/测量 Raycast 消耗", MeasureRaycastCost, "Raycast 100 1000 All=0");
        AddItem("性能/物理/测量 Sphereast 消耗", MeasureSphereastCost, "Sphereast 100 0.25 1000 All=0");
        AddItem("性能/物理/测量 OverlapSphere 消耗", MeasureOverlapSphereCost, "OverlapSphere 100 1");

        // 销毁
        AddItem("性能/销毁/销毁所有 UI", DestroyUI);
        AddItem("性能/销毁/销毁所有建筑", DestoryBuildings);
        AddItem("性能/销毁/销毁场景配置结点", DestroyConfigGO);
        // Generic methods are passed as Action by fixing the type argument here, so one
        // implementation serves each component type.
        AddItem("性能/销毁/销毁所有 MeshRenderer", RemoveAllComps<MeshRenderer>);
        AddItem("性能/销毁/销毁所有 GameOBject", DestroyAllGameObjects);
        AddItem("性能/销毁/销毁所有碰撞体物件", DestroyAllColliderGOs);

        // 统计
        AddItem("性能/统计/统计 GameObject 个数", PrintObjectNum<GameObject>);
        AddItem("性能/统计/统计 Renderer 个数", PrintObjectNum<Renderer>);
        AddItem("性能/统计/统计 Collider 个数", PrintObjectNum<Collider>);
        AddItem("性能/统计/统计 MeshCollider 个数", PrintObjectNum<MeshCollider>);
        AddItem("性能/统计/统计 RectTransform 个数", PrintObjectNum<RectTransform>);
        AddItem("性能/统计/统计 ParticleSystem 个数", PrintObjectNum<ParticleSystem>);
        AddItem("性能/统计/统计 Animator 个数", PrintObjectNum<Animator>);
        AddItem("性能/统计/统计 AudioSource 个数", PrintObjectNum<AudioSource>);

        // 帧率
        AddItem("性能/帧率/不限帧率", SetTargetFrameRate, "SetTargetFrameRate -1");
        AddItem("性能/帧率/设置帧率", SetTargetFrameRate, "SetTargetFrameRate 30");
        AddItem("性能/帧率/当前帧率限制", PrintTargetFrameRate);

        AddItem("性能/其它/设置物理更新时间", SetFixedDeltaTime, "SetFixedDeltaTime 0.02");
    }

    #region 开关
    // camera
    private void ToogleSceneCamera()
    {
        // GameObject.Find only finds active objects by path. If the camera object is missing or
        // inactive, the chained GetComponent call throws.
        Camera cam = GameObject.Find("SceneCameraSlot/SceneCamera").GetComponent<Camera>();
        cam.enabled = !cam.enabled;
        SetCurResult("当前：" + cam.enabled);
    }

    private void ToogleUICamera()
    {
        Camera uiCam = GameObject.Find("UICamera").GetComponent<Camera>();
        uiCam.enabled = !uiCam.enabled;
        SetCurResult("当前：" + uiCam.enabled);
    }

    // renderers
    private void ToogleRenderBuildings()
    {
        // Only the flag is flipped and reported; this method touches no renderers.
        mRenderBuildings = !mRenderBuildings;
        SetCurResult("当前：" + mRenderBuildings);
    }

    private void ToggleRenderEffect()
    {
        mRenderEffects = !mRenderEffects;
        Renderer[] mrs = FindObjectsOfType<Renderer>();
        foreach (Renderer mr in mrs)
        {
            // Renderers without a shared material are skipped, since renderQueue would otherwise
            // be read from null.
            if (mr.sharedMaterial == null) continue;
            int renderQueue = mr.sharedMaterial.renderQueue;
            // Queues 3000 to 3999 are Unity's Transparent range, used here to pick effect
            // materials. A material at queue 2000 is left untouched.
            if (renderQueue >= 3000 && renderQueue < 4000)
                mr.enabled = mRenderEffects;
        }
        SetCurResult("当前：" + mRenderEffects);
    }

    private void ToogleRenderSEffect()
    {
        mRenderSEffects = !mRenderSEffects;
        SetCurResult("当前：" + mRenderSEffects);
    }

    private void ToogleRenderText()
    {
        mRenderTexts = !mRenderTexts;
        // Only UI Text components are affected, and every one found is set to the new flag rather
        // than inverted on its own.
        Text[] texts = FindObjectsOfType<Text>();
        foreach (Text text in texts)
            text.enabled = mRenderTexts;
        SetCurResult("当前：" + mRenderTexts);
    }

    private void ToogleRenderSkybox()
    {
        Renderer[] mrs = FindObjectsOfType<Renderer>();
        for (int i = 0; i < mrs.Length; i += 1)
        {
            Renderer mr = mrs[i];
            // Matches objects whose name contains 'skybox' in any case and inverts each renderer
            // separately, so renderers that started in different states stay different.
            if (mr.gameObject.name.ToLower().IndexOf("skybox") != -1)
                mr.enabled = !mr.enabled;
        }
    }

    private void ToogleSkinnedMeshRenderer()
    {
        SkinnedMeshRenderer[] smrs = FindObjectsOfType<SkinnedMeshRenderer>();
        // The first renderer's state decides the new state for all, so mixed states become
        // uniform. When no renderer is found, nothing changes and no result is set.
        if (smrs.Length > 0)
        {
            bool enable = smrs[0].enabled;
            foreach (SkinnedMeshRenderer smr in smrs) smr.enabled = !enable;
        }
    }

    private void ToogleSkinnedMeshRendererUpdateWhenOffScreen()
    {
        SkinnedMeshRenderer[] smrs = FindObjectsOfType<SkinnedMeshRenderer>();

        // 获取第一个非手臂的离屏更新开关
        bool enable = false;
        // Objects whose name contains 'arm' are left alone in both loops. If every name contains
        // 'arm', enable stays false, nothing changes and the result reads True.
        foreach (SkinnedMeshRenderer smr in smrs)
        {
            if (smr.gameObject.name.ToLower().IndexOf("arm") == -1)
            {
                enable = smr.updateWhenOffscreen;
                break;
            }
        }

        // 改变所有非手臂的离屏更新开关
        foreach (SkinnedMeshRenderer smr in smrs)
        {
            if (smr.gameObject.name.ToLower().IndexOf("arm") == -1)
                smr.updateWhenOffscreen = !enable;
        }

        SetCurResult("当前：" + !enable);
    }

    private void ToogleRenderTextures()
    {
        // The dictionary is created on first use. It records each camera's target texture the
        // first time that camera is seen, so later calls can put it back.
        if (mRenderTextures == null)
            mRenderTextures = new Dictionary<Camera, RenderTexture>();

        Camera[] cams = FindObjectsOfType<Camera>();
        foreach (Camera cam in cams)
        {
            if (!mRenderTextures.ContainsKey(cam))
                mRenderTextures[cam] = cam.targetTexture;

            // A camera with a target texture is cleared to null, and one with null gets its
            // recorded texture back. A camera that started with null stays null on every call,
            // since its recorded value is null.
            cam.targetTexture = cam.targetTexture == null ? mRenderTextures[cam] : null;
        }
    }

    // sky
    private void ToggleLoadSEffect()
    {
        mLoadSEffect = !mLoadSEffect;
        SetCurResult("当前：" + mLoadSEffect);
    }

    // scene
    private void ToogleSceneItemRoot()
    {
        mEnableSceneItemRoot = !mEnableSceneItemRoot;
        GameObject sceneItemRoot = GameObject.Find("SceneItemRoot");
        // The root is moved rather than disabled. Unity's implicit bool check skips the move when
        // the root is not found, but the flag still flips.
        if (sceneItemRoot)
            sceneItemRoot.transform.position = mEnableSceneItemRoot ? Vector3.zero : new Vector3(4399, 4399, 4399);
        // These toggles write mCurResult directly, so their result lacks the time prefix that
        // SetCurResult adds.
        mCurResult = "当前：" + mEnableSceneItemRoot;
    }

    private void ToogleScriptPlayerUpdate()
    {
        mEnableScriptPlayerUpdate = !mEnableScriptPlayerUpdate;
        mCurResult = "当前：" + mEnableScriptPlayerUpdate;
    }

    private void ToogleScriptCrossWallUpdate()
    {
        mEnableScriptCrossWallUpdate = !mEnableScriptCrossWallUpdate;
        mCurResult = "当前：" + mEnableScriptCrossWallUpdate;
    }

    private void ToogleScriptAct()
    {
        mEnableScriptAct = !mEnableScriptAct;
        mCurResult = "当前：" + mEnableScriptAct;
    }

    private void ToogleOcclusionCulling()
    {
        Camera cam = Camera.main;
        // The state is read from Camera.main and the opposite is applied to all enabled cameras,
        // so cameras that differed are forced into line. With no camera tagged MainCamera,
        // Camera.main is null and this line throws.
        bool use = cam.useOcclusionCulling;

        foreach (Camera c in Camera.allCameras)
            c.useOcclusionCulling = !use;

        SetCurResult("当前：" + cam.useOcclusionCulling);
    }

    private void ToogleAudioSource()
    {
        // The public flag is flipped first, then every active AudioSource found is enabled or
        // disabled to match it.
        EnableAudioSource = !EnableAudioSource;
        mCurResult = "当前：" + EnableAudioSource;
        EnableComponent<AudioSource>(EnableAudioSource);
    }
    #endregion 开关

    #region 销毁
    private void DestroyUI()
    {
        // Collect first adds the current canvases and drops destroyed ones, so the set reflects
        // the scene at this moment.
        Collect(mCanvases);
        foreach (Canvas mc in mCanvases)
        {
            if (mc != null) Destroy(mc.gameObject);
        }
    }

    private void DestoryBuildings()
    {
    }

    private void DestroyConfigGO()
    {
        GameObject configGO = GameObject.Find("Config");
        if (configGO != null) Destroy(configGO);
        else SetCurResult("找不到场景配置结点");
    }

    private void DestroyAllGameObjectsOfType<T>() where T : Component
    {
        T[] comps = FindObjectsOfType<T>();
        foreach (T t in comps)
        {
            Destroy(t.gameObject);
        }
    }

    private void DestroyAllGameObjects()
    {
        // Every Transform is visited, including children of objects already passed to Destroy.
        // Destroy is deferred to the end of the frame, so those children are still valid here.
        Transform[] trans = FindObjectsOfType<Transform>();

        foreach (Transform tran in trans)
        {
            GameObject go = tran.gameObject;
            // The panel, cameras and the debug manager are kept with their parents so the scene
            // can still be viewed and controlled.
            if (go.GetComponentInChildren<GMPanel>(true) != null) continue;
            if (go.GetComponentInChildren<Camera>(true) != null) continue;
            if (go.GetComponentInChildren<DebugMgr>(true) != null) continue;
            Destroy(tran.gameObject);
        }
    }

    private void DestroyAllColliderGOs()
    {
        Collider[] colliders = FindObjectsOfType<Collider>();
        foreach (Collider collider in colliders)
        {
            // GameObjects with a Terrain component are kept. For every other collider the whole
            // GameObject is destroyed, not only the collider.
            if (collider.GetComponent<Terrain>() == null)
                Destroy(collider.gameObject);
        }
    }

    private void RemoveAllComps<T>() where T : Component
    {
        // Only the components are destroyed and their GameObjects remain, so an object keeps its
        // MeshFilter after its MeshRenderer is removed.
        T[] mrs = FindObjectsOfType<T>();
        for (int i = 0; i < mrs.Length; i += 1)
        {
            T mr = mrs[i];
            Destroy(mr);
        }
    }
    #endregion 销毁

    #region 统计
    private void PrintObjectNum<T>() where T : UnityEngine.Object
    {
        // Strips the namespace prefix, so UnityEngine.Renderer prints as Renderer. The count
        // covers only active objects, since FindObjectsOfType skips inactive ones.
        SetCurResult(typeof(T).ToString().Replace("UnityEngine.", "") + " 个数：" + FindObjectsOfType<T>().Length);
    }
    #endregion 统计

    #region 帧率
    private void SetTargetFrameRate()
    {
        // A missing value is reported instead of throwing, but a non-numeric one still throws in
        // Convert.ToInt32. The unlimited entry passes -1, which Unity treats as the platform
        // default rate.
        if (mCurArgs.Length < 2)
        {
            SetCurResult("指令错误，没找到 framerate 参数");
            return;
        }

        int val = Convert.ToInt32(mCurArgs[1]);
        Application.targetFrameRate = val;
        SetCurResult("设置成功，当前帧率：" + Application.targetFrameRate);
    }

    void PrintTargetFrameRate()
    {
        SetCurResult("当前：" + Application.targetFrameRate);
    }
    #endregion 帧率

    #region 其它
    private void SetFixedDeltaTime()
    {
        // There is no argument check and no result text, so ExecuteCurNode fills in its generic
        // finished message.
        float val = Convert.ToSingle(mCurArgs[1]);
        Time.fixedDeltaTime = val;
    }

    private void SetBlendWeightsBones()
    {
        int val = Convert.ToInt32(mCurArgs[1]);
        // Only 1, 2 and 4 map to a bone count. The Auto default is never applied, because any
        // other input returns early.
        SkinQuality quality = SkinQuality.Auto;

        // BlendWeights
        if (val == 1)
        {
            quality = SkinQuality.Bone1;
            QualitySettings.blendWeights = BlendWeights.OneBone;
        }
        else if (val == 2)
        {
            quality = SkinQuality.Bone2;
            QualitySettings.blendWeights = BlendWeights.TwoBones;
        }
        else if (val == 4)
        {
            quality = SkinQuality.Bone4;
            QualitySettings.blendWeights = BlendWeights.FourBones;
        }
        else
        {
            SetCurResult("错误输入值，只允许 1，2，4");
            return;
        }

        // 改变所有 SkinnedMeshRenderer 的 quality
        SkinnedMeshRenderer[] smrs = FindObjectsOfType<SkinnedMeshRenderer>();
        foreach (SkinnedMeshRenderer smr in smrs)
            smr.quality = quality;

        SetCurResult("设置完毕，当前：" + QualitySettings.blendWeights);
    }

    private void SetAnimatorCullMode()
    {
        int val = Convert.ToInt32(mCurArgs[1]);

        // Inputs other than 0, 1 and 2 fall back to CullUpdateTransforms without an error message.
        AnimatorCullingMode mode = AnimatorCullingMode.CullUpdateTransforms;
        if (val == 0)
            mode = AnimatorCullingMode.AlwaysAnimate;
        else if (val == 1)
            mode = AnimatorCullingMode.CullUpdateTransforms;
        else if (val == 2)
            mode = AnimatorCullingMode.CullCompletely;

        // 改变所有 Animator 的 cullingMode
        Animator[] animators = FindObjectsOfType<Animator>();
        foreach (Animator animator in animators)
            animator.cullingMode = mode;

        SetCurResult("设置完毕，当前：" + mode);
    }
    #endregion 其它

    private void MeasureRaycastCost()
    {
        int round = Convert.ToInt32(mCurArgs[1]);
        int dist = Convert.ToInt32(mCurArgs[2]);
        bool isAll = mCurArgs[3].IndexOf("1") != -1;

        System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();
        sw.Start();
        // Elapsed is read right after Start, so the measured interval covers only the query loop.
        // The reported time is in seconds.
        double startTime = sw.Elapsed.TotalSeconds;

        Ray ray = new Ray();
        int layerMask = 0;
        int hits = 0;

        // In All mode a round counts as one hit when the returned array is non-empty, so hits
        // never exceeds round in either mode.
        if (isAll)
        {
            for (int i = 0; i < round; i += 1)
            {
                RaycastHit[] hitInfos = Physics.RaycastAll(ray, dist, layerMask);
                if (hitInfos.Length > 0) hits += 1;
            }
        }
        else
        {
            for (int i = 0; i < round; i += 1)
            {
                if (Physics.Raycast(ray, dist, layerMask))
                    hits += 1;
            }
        }

        double endTime = sw.Elapsed.TotalSeconds;
        SetCurResult("测量完毕，射中 " + hits + "，用时：" + (endTime - startTime));
    }

    private void MeasureSphereastCost()
    {
        int round = Convert.ToInt32(mCurArgs[1]);
        float radius = Convert.ToSingle(mCurArgs[2]);
        // Arguments are rounds, radius, distance and the All flag. Radius is parsed as a float,
        // but distance must be integer text, so '1000.5' throws.
        int dist = Convert.ToInt32(mCurArgs[3]);
        bool isAll = mCurArgs[4].IndexOf("1") != -1;

        System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();
        sw.Start();
        double startTime = sw.Elapsed.TotalSeconds;

        Ray ray = new Ray();
        int layerMask = 0;
        int hits = 0;

        if (isAll)
        {
            for (int i = 0; i < round; i += 1)
            {
                RaycastHit[] hitInfos = Physics.SphereCastAll(ray, radius, dist, layerMask);
                if (hitInfos.Length > 0) hits += 1;
            }
        }
        else
        {
            for (int i = 0; i < round; i += 1)
            {
                if (Physics.SphereCast(ray, radius, dist, layerMask))
                    hits += 1;
            }
        }

        double endTime = sw.Elapsed.TotalSeconds;
        SetCurResult("测量完毕，射中 " + hits + "，用时：" + (endTime - startTime));
    }

    private void MeasureOverlapSphereCost()
    {
        int round = Convert.ToInt32(mCurArgs[1]);
        // Radius here is parsed as an int, so '0.5' throws. Every query is centered at the world
        // origin.
        int radius = Convert.ToInt32(mCurArgs[2]);

        System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();
        sw.Start();
        double startTime = sw.Elapsed.TotalSeconds;

        int layerMask = 0;
        int hits = 0;

        Vector3 center = Vector3.zero;

        for (int i = 0; i < round; i += 1)
        {
            Collider[] hitInfos = Physics.OverlapSphere(center, radius, layerMask);
            if (hitInfos.Length > 0) hits += 1;
        }

        double endTime = sw.Elapsed.TotalSeconds;
        SetCurResult("测量完毕，相交 " + hits + "，用时：" + (endTime - startTime));
    }
}
