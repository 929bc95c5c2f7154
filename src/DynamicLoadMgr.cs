/*
 * Streams scene objects in around the camera target, in stages driven from Update. When the target
 * comes within range of a DynamicLoadBlock, that block's object records are queued. Their prefabs
 * are then loaded asynchronously through ResManager, and each loaded prefab is instantiated under
 * the "LoadedPrefabs" holder. Finally, the named child objects inside each instance are switched
 * on with their baked lightmap data and a size-based cull layer. The stages share the dictionary
 * of loaded or loading prefabs, the failed set and the pending queues, and an area is
 * static-batched once all its children are active.
 */
using System.Collections.Generic;
using Zero.TelnoLio.Base;
using Zero.TelnoLio.Game;
using UnityEngine;
using UnityEngine.SceneManagement;

public class DynamicLoadMgr : MonoBehaviour
{
    /// <summary>
    /// Distance in world units between the camera target and a block's transform within which the
    /// block triggers.
    /// </summary>
    private static int BlockTriggerRange = 90;
    /// <summary>
    /// Cap on asynchronous prefab loads in flight at once; _loadingCnt goes up when a load is
    /// requested and down in its callback.
    /// </summary>
    private static int MaxLoadingCnt = 3;
    private static int MaxInstantiationPerFrame = 1;
    /// <summary>
    /// Activation budget per frame: TryToActiveObjs adds 1 for each object switched on plus 0.1 per
    /// pass, so at most three objects are activated in one frame.
    /// </summary>
    private static int MaxActivationPerFrame = 3;

    /// <summary>
    /// Filled in Awake, including blocks on inactive children.
    /// </summary>
    private List<DynamicLoadBlock> _blocks = new List<DynamicLoadBlock>();

    /// <summary>
    /// Names are never removed from this queue's set, so each prefab name can be queued at most
    /// once over the manager's life.
    /// </summary>
    private LoadPendingQueue _loadPendingQueue = new LoadPendingQueue();
    private Queue<GameObject> _instantiatePendingQueue = new Queue<GameObject>();
    /// <summary>
    /// An entry stays at the head until its prefab instance exists or its load has failed, so later
    /// entries wait behind it.
    /// </summary>
    private ActivePendingQueue _activePendingQueue = new ActivePendingQueue();
    private DynamicLoadMgrData _dynamicLoadData;

    /// <summary>
    /// Maps a prefab name to its instance. A null value means the load was requested but no
    /// instance exists yet, and presence alone blocks a second request.
    /// </summary>
    private Dictionary<string, GameObject> _loadedOrLoadingSet = new Dictionary<string, GameObject>();
    /// <summary>
    /// Prefab names whose load gave no GameObject; records naming them are discarded during
    /// activation.
    /// </summary>
    private HashSet<string> _failedSet = new HashSet<string>();
    private GameObject _loadedPrefabsGO;
    private int _loadingCnt = 0;

    /// <summary>
    /// Walks every loaded scene and adds this component to each root object named "DynamicLoadMgr"
    /// that lacks it; objects already carrying it are left alone.
    /// </summary>
    public static void CreateIfNeed()
    {
        for (int i = 0, imax = SceneManager.sceneCount; i < imax; ++i)
        {
            var scene = SceneManager.GetSceneAt(i);
            if (!scene.isLoaded)
                continue;

            foreach (var go in scene.GetRootGameObjects())
            {
                if (go.name != "DynamicLoadMgr")
                    continue;

                var dlm = go.GetComponent<DynamicLoadMgr>();
                if (null == dlm)
                    go.AddComponent<DynamicLoadMgr>();
            }
        }
    }

    /// <summary>
    /// Re-applies stored lightmap settings for each root object named "DynamicLoadMgr" that carries
    /// this component, looking only in the active scene.
    /// </summary>
    public static void InitKeepInSceneObjsIfNeed()
    {
        var scene = SceneManager.GetActiveScene();
        if (scene.isLoaded)
        {
            foreach (var go in scene.GetRootGameObjects())
            {
                if (go.name != "DynamicLoadMgr")
                    continue;
                
                var dlm = go.GetComponent<DynamicLoadMgr>();
                if(dlm == null)
                    continue;
                
                dlm.InitKeepInSceneObjs();
            }
        }
    }

    /// <summary>
    /// Lightmap data is applied first, blocks are collected with inactive children included, and
    /// the holder is parented under this object so every later instance sits under the manager.
    /// </summary>
    void Awake()
    {
        InitKeepInSceneObjs();
        _blocks.AddRange(GetComponentsInChildren<DynamicLoadBlock>(true));
        _loadedPrefabsGO = new GameObject("LoadedPrefabs");
        _loadedPrefabsGO.transform.SetParent(this.transform);
    }

    /// <summary>
    /// Copies each kept object's lightmap index and scale offset onto its MeshRenderer, skipping
    /// entries with a negative index; a missing data component is only logged and leaves
    /// _dynamicLoadData null.
    /// </summary>
    private void InitKeepInSceneObjs()
    {
        _dynamicLoadData = GetComponent<DynamicLoadMgrData>();
        if (_dynamicLoadData != null)
        {
            foreach (var info in _dynamicLoadData.keepInSceneObjs)
            {
                if (info.lightmapIndex < 0)
                    continue;
                
                // 设置烘培光照信息
                var r = info.go.GetComponent<MeshRenderer>();
                if (r != null)
                {
                    r.lightmapIndex = info.lightmapIndex;
                    r.lightmapScaleOffset = info.lightmapScaleOffset;
                }
            }
        }
        else
            ZLogger.Error("错误，找不到 DynamicLoadMgrData");
    }

    /// <summary>
    /// Activation runs only in frames where nothing was instantiated, so Instantiate and SetActive
    /// work never share a frame.
    /// </summary>
    void Update()
    {
        UpdatePendingDatas();

        TryToLoadObjs();
        if (0 == TryToInstantiateObjs())
        {
            TryToActiveObjs();
        }
    }

    /*
     * 
     * 根据主摄像机，选数据。
     * 只有摄像机足够靠近的地块（根据触发距离，触发后，该地块对应的物件不会再选选根据位置作排序：由近至远（只对该地块）
     * 
    */
    private void UpdatePendingDatas()
    {
        // Nothing is queued until a GameCameraManager with a camera caster target exists.
        if (null == GameCameraManager.Instance)
            return;

        var cc = GameCameraManager.Instance.cameraCaster;
        if (null == cc || null == cc.target)
            return;

        var targetPos = cc.target.position;
        float minDist = float.MaxValue;
        DynamicLoadBlock touchedBlock = null;
        foreach (var block in _blocks)
        {
            if (!block.enabled)
                continue;

            var blockPos = block.transform.position;
            float dist = Vector3.Distance(targetPos, blockPos);
            if (dist > BlockTriggerRange)
            {
                continue;
            }

            // For example, blocks at 40 and 70 units both qualify and the one at 40 wins, while
            // one at 95 is ignored.
            if (dist < minDist)//遍历所有地块，有可能会触发多个地块，找出最近的一个。
            {
                minDist = dist;
                touchedBlock = block;
            }
        }

        if (null != touchedBlock)
        {
            //对最近的一个地块，创建对应的加载数据
            touchedBlock.SortObjDatas(targetPos);
            foreach (var od in touchedBlock.ObjDatas)
            {
                _loadPendingQueue.TryEnqueue(od.prefabName);
                _activePendingQueue.TryEnqueue(od);
            }

            // A disabled block fails the enabled check above, so each block triggers only once.
            touchedBlock.enabled = false;
        }
    }

    /// <summary>
    /// Names already loaded or loading are dropped without using one of the three load slots.
    /// </summary>
    private void TryToLoadObjs()
    {
        while (_loadPendingQueue.count > 0 && _loadingCnt < MaxLoadingCnt)
        {
            var prefabName = _loadPendingQueue.TryDequeue();
            if (_loadedOrLoadingSet.ContainsKey(prefabName))
                continue; // 已经加载或者加载过了，跳过

            _loadingCnt++;
            // Marking the name before the asynchronous call makes records for it wait as loading
            // instead of triggering another request.
            _loadedOrLoadingSet[prefabName] = null;
            var path = _dynamicLoadData.prefabDir + "/" + prefabName;
            ResManager.Instance.LoadRes(
                path
                , delegate (LoadResult res)
                {
                    // The slot is freed whether the load succeeded or not.
                    _loadingCnt--;
                    // A failed load, or an asset that is not a GameObject, is remembered so that
                    // its objects are dropped from the activation queue.
                    if (null == res.item || null == (res.item.res as GameObject))
                        _failedSet.Add(prefabName);
                    else if(null != _instantiatePendingQueue)
                        _instantiatePendingQueue.Enqueue(res.item.res as GameObject);
                }
                , null
                , LoadPriority.Normal
                );
        }
    }

    /// <summary>
    /// Null entries are dequeued without counting; the returned count tells Update whether
    /// activation may run this frame.
    /// </summary>
    private int TryToInstantiateObjs()
    {
        int cnt = 0;
        while (_instantiatePendingQueue.Count > 0 && cnt < MaxInstantiationPerFrame)
        {
            var prefab = _instantiatePendingQueue.Dequeue();
            if (prefab != null)
            {
                var go = UnityEngine.Object.Instantiate(prefab);
                go.transform.SetParent(_loadedPrefabsGO.transform);
                // Replacing the null placeholder with the instance is what lets waiting records
                // for this prefab be activated.
                _loadedOrLoadingSet[prefab.name] = go;
                ++cnt;
            }
        }

        return cnt;
    }

    /// <summary>
    /// A record whose prefab failed is dropped. A record whose instance exists is dequeued, and its
    /// object is found by area name and then object name inside the instance. A record still
    /// loading stays at the head.
    /// </summary>
    private float TryToActiveObjs() 
    {
        
        float cnt = 0;
        while (_activePendingQueue.count > 0 && cnt < MaxActivationPerFrame)
        {
            var data = _activePendingQueue.TryPeek();
            if (null != data && _failedSet.Contains(data.prefabName))
                _activePendingQueue.TryDequeue();
            else if (null != data && _loadedOrLoadingSet.ContainsKey(data.prefabName))
            {
                var pgo = _loadedOrLoadingSet[data.prefabName];
                if (null != pgo)
                {
                    _activePendingQueue.TryDequeue();
                    var areaTrans = pgo.transform.Find(data.areaName);
                    Transform objTrans = areaTrans.Find(data.goName);
                    if (null != objTrans)
                    {
                        var go = objTrans.gameObject;
                        // Objects already active are dequeued without counting, costing only the
                        // per-pass charge.
                        if (!go.activeSelf)
                        {
                            go.SetActive(true);
                            if (data.lightmapIndex >= 0)
                            {
                                // 设置烘培光照信息
                                var r = go.GetComponent<MeshRenderer>();
                                if (r != null)
                                {
                                    r.lightmapIndex = data.lightmapIndex;
                                    r.lightmapScaleOffset = data.lightmapScaleOffset;
                                }
                            }

                            var layer = go.layer;
                            // Only objects still on layer 0 get a cull layer, chosen by bounds
                            // diameter in power-of-two bands. For example, extents of (1,1,1) give
                            // a magnitude near 1.73 and a diameter near 3.46, which gets
                            // Layer_CullLv3_L. A diameter of 32 or more keeps layer 0.
                            if (layer == 0)
                            {
                                //设置裁剪的层级
                                var renderer = objTrans.GetComponent<Renderer>();
                                if (null != renderer)
                                {
                                    //暂定根据直径来定
                                    var diameter = renderer.bounds.extents.magnitude * 2;
                                    if (diameter < 1) //2^0
                                        go.layer = LayerType.Layer_CullLv1_L;
                                    else if (diameter < 2) //2^1
                                        go.layer = LayerType.Layer_CullLv2_L;
                                    else if (diameter < 4)
                                        go.layer = LayerType.Layer_CullLv3_L;
                                    else if (diameter < 8) //2^3
                                        go.layer = LayerType.Layer_CullLv4_L;
                                    else if (diameter < 16) //2^4
                                        go.layer = LayerType.Layer_CullLv5_L;
                                    else if (diameter < 32) //2^5
                                        go.layer = LayerType.Layer_CullLv6_L;
                                }
                            }

                            ++cnt;
                            // Batching of the area is retried after each activation and only
                            // succeeds once its last child is on.
                            TryToCombine(areaTrans);
                        }
                    }
                    else
                        ZLogger.Error("错误，" + data.prefabName + " 下找不到结点？" + data.goName);
                }
            }
            
            // When the head record is still loading, this charge alone ends the loop after about
            // thirty passes.
            cnt += 0.1f; // 尝试创建物件也要算开销
        }

        return cnt;
    }

    /// <summary>
    /// A single inactive direct child returns without combining, and a null area does nothing.
    /// </summary>
    void TryToCombine(Transform trans)
    {
        //测试还没有显示的兄弟节点，不要合并
        if (null == trans)
            return;

        for (int i = 0, imax = trans.childCount; i < imax; ++i)
        {
            var tc = trans.GetChild(i);
            if (!tc.gameObject.activeSelf)
                return;
        }

        StaticBatchingUtility.Combine(trans.gameObject);
    }

    /// <summary>
    /// Dequeuing does not clear the set, so a name is accepted only once; an empty queue yields
    /// null.
    /// </summary>
    private class LoadPendingQueue
    {
        Queue<string> _queue = new Queue<string>();
        HashSet<string> _hash = new HashSet<string>();

        public int count => _queue.Count;
        public void TryEnqueue(string val)
        {
            if (!_hash.Contains(val))
            {
                _hash.Add(val);
                _queue.Enqueue(val);
            }
        }

        public string TryDequeue()
        {
            if(_queue.Count > 0)
                return _queue.Dequeue();

            return null;
        }
    }

    /// <summary>
    /// A record is rejected while another with the same goName is queued, and the goName becomes
    /// accepted again after that record is dequeued.
    /// </summary>
    private class ActivePendingQueue
    {
        Queue<DynamicLoadObjData> _queue = new Queue<DynamicLoadObjData>();
        HashSet<string> _hash = new HashSet<string>();
        public int count => _queue.Count;
        public bool Contains(string goName) { return _hash.Contains(goName); }
        public bool TryEnqueue(DynamicLoadObjData data)
        {
            if (Contains(data.goName))
                return false;

            _queue.Enqueue(data);
            return _hash.Add(data.goName);
        }
        public DynamicLoadObjData TryDequeue()
        {
            if(_queue.Count > 0)
            {
                var v = _queue.Dequeue();
                _hash.Remove(v.goName);
                return v;
            }
            return null;
        }

        public DynamicLoadObjData TryPeek()
        {
            if (_queue.Count > 0)
                return _queue.Peek();

            return null;
        }
    }
}
