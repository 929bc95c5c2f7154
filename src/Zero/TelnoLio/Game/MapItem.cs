/*
 * Loads a map's scene together with optional navmesh, navmesh-link and minimap resources, and
 * fires the registered callbacks once all of them have arrived. StartLoad hands a MapData to
 * DoLoad, which starts each load and sets a per-part ready flag. Every completion handler sets its
 * flag and calls _JobDone, which goes on only when _loading and all four flags are true. _Combine
 * then feeds the path finder, activates the scene, reads the minimap matrices and collects
 * obstacles before FinishLoad runs the callbacks. Dispose cancels pending requests and releases
 * what was loaded, and the obstacle table supports runtime add, update, toggle and remove.
 */
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using Zero.TelnoLio.Base;
using Zero.TelnoLio.UI;
using Zero.TelnoLio.Utils;

namespace Zero.TelnoLio.Game
{
    public class MapItem
    {
        //判断是否需要等dispose完成后才load
        bool _loadAfterDisposed = false;

        /// <summary>
        /// Current request; StartLoad replaces it before anything else runs, and Dispose reads its
        /// EffectNavMesh flag.
        /// </summary>
        MapData _md;
        string _sceneName;
        bool _loading;
        bool _done;
        /// <summary>
        /// Set when the requested map path equals the scene already held, which makes _Combine
        /// delay the callbacks by 0.5 s instead of finishing at once.
        /// </summary>
        bool _sameMap = false;

        #region 地图
        string _mapPath;
        LoadSceneItem _mapItem;
        bool _mapOK;
        LoadSceneItem _lastMapItem;
        #endregion

        #region NavMesh
        string _navMeshPath;
        ResItem _navMeshItem;
        bool _navMeshOK;
        #endregion

        #region NavMeshLink
        string _navMeshLinkPath;
        ResItem _navMeshLinkItem;
        bool _navMeshLinkOK;
        #endregion

        #region 小地图
        string _minimapPath;
        ResItem _minimapItem;
        /// <summary>
        /// True once the minimap request has finished, even if it returned nothing; _hasMinimap
        /// records whether data actually arrived.
        /// </summary>
        bool _minimapOK;
        bool _hasMinimap;
        float _fov;
        Matrix4x4 _worldToCamera;
        Matrix4x4 _cameraToWorld;
        Matrix4x4 _projection;
        #endregion
        
        /// <summary>
        /// Multicast callback list, copied and cleared before invoking so each registered callback
        /// runs once per load.
        /// </summary>
        System.Action _action;
        Coroutine _delayCb;

        /// <summary>
        /// Obstacles keyed by GameObject name, filled from the scene by InitObs and by the
        /// Add*Obstacle methods.
        /// </summary>
        System.Collections.Generic.Dictionary<string, GameObject> _obstacles;
        
        public MapItem()
        {
            _done = false;
            _loading = false;
            _obstacles = new System.Collections.Generic.Dictionary<string, GameObject>();
            // The minimap matrices and _fov stay zero until the first minimap resource is parsed.
            _worldToCamera = Matrix4x4.zero;
            _cameraToWorld = Matrix4x4.zero;
            _projection = Matrix4x4.zero;
        }

        public bool Done { get { return _done; } }

        public bool Loading { get { return _loading; } }

        public float Fov { get { return _fov; } }
        public Matrix4x4 WorldToCamera { get { return _worldToCamera; } }
        public Matrix4x4 CameraToWorld { get { return _cameraToWorld; } }
        public Matrix4x4 Projection { get { return _projection; } }

        /// <summary>
        /// Combines delegates with +=; StartLoad overwrites _action with MD.CallBack, so only
        /// callbacks added after StartLoad survive into that load.
        /// </summary>
        public void AddCallBack(System.Action callBack)
        {
            if (_action == null)
            {
                _action = callBack;
            }
            else
                _action += callBack;
        }

        public string Name
        {
            get
            {
                // Falls back to "No Name" while no scene item exists.
                if (_mapItem != null)
                    return _mapItem.GetSceneName();

                return "No Name";
            }
        }

        //获取场景名
        void SetSceneName()
        {
            var mapPath = _md.MapPath;
            // LastIndexOf gives -1 when there is no slash, so Substring(0) keeps the whole path;
            // "maps/town" yields "town".
            int lastIndex = mapPath.LastIndexOf('/');
            _sceneName = mapPath.Substring(lastIndex + 1);
        }

        public void StartLoad(MapData MD)
        {
            _action = MD.CallBack;
            _md = MD;
            SetSceneName();

            // While a deferred load is pending, only _md and the callback are updated;
            // OnSceneUnload starts DoLoad later with this new _md.
            if (_loadAfterDisposed) return;

            bool disposeMap = _mapItem == null || _mapItem.MapPath != MD.MapPath;
            disposeMap = false;
            _loadAfterDisposed = (disposeMap) && (_mapItem != null);
            // With disposeMap false, Dispose keeps the current scene item, so DoLoad can reuse it
            // when the path matches; _loadAfterDisposed ends false and DoLoad runs straight away.
            Dispose(disposeMap);

            if (!_loadAfterDisposed)
            {
                DoLoad();
            }
        }

        void UnloadOtherScene()
        {
            // Does nothing unless the request affects the navmesh; otherwise unloads every loaded
            // scene whose name starts with "u_s" except the target, and counts loaded copies of
            // the target to log an error when there are two or more.
            if (!_md.EffectNavMesh) return;

            int sameScene = 0;
            for (int i = 0; i < SceneManager.sceneCount; ++i)
            {
                var s = SceneManager.GetSceneAt(i);
                if (s.IsValid() && s.isLoaded && s.name != _sceneName && s.name.StartsWith("u_s"))
                {
                    SceneManager.UnloadSceneAsync(s.name);
                }

                if(s.IsValid() && s.isLoaded && s.name == _sceneName)
                {
                    ++sameScene;
                }
            }

            if(sameScene>1)
            {
                ZLogger.Error("More than one same scene, sceneName is {0}", _sceneName);
            }
        }

        /// <summary>
        /// Passed to the scene item's Dispose in Dispose; it starts the postponed load only when
        /// StartLoad deferred one, then clears the flag.
        /// </summary>
        void OnSceneUnload(bool unloaded)
        {
            if (!_loadAfterDisposed) return;
            DoLoad();
            _loadAfterDisposed = false;
        }

        void DoLoad()
        {
            // Keeping _loading false while requests are issued means a handler that completes
            // synchronously cannot trigger _Combine before every part has been started.
            _loading = false;
            _done = false;

            // The previous scene is remembered so that _MapOK can release it only after the new
            // one has loaded, which keeps a scene on screen the whole time. A new scene that has
            // not loaded yet is dropped, and the one on screen stays the previous scene.
            if (_mapOK)
                _lastMapItem = _mapItem;
            else if (_mapItem != null)
            {
                _mapItem.Dispose(null);
                _mapItem = _lastMapItem;
            }

            //地图
            _mapPath = _md.MapPath;
            // An empty map path counts as a finished map, so only the resource parts gate
            // completion.
            if (string.IsNullOrEmpty(_mapPath))
                _mapOK = true;
            else
            {
                if (_mapItem != null && _mapItem.MapPath == _mapPath)
                {
                    _mapOK = true;
                    _sameMap = true;
                    // A reused scene needs no load, so the progress slider is hidden and _MapOK is
                    // never called for it.
                    GameLoadingView.Instance.ShowSlider(false);
                }
                else
                {
                    _sameMap = false;
                    _mapOK = false;
                    _mapItem = new LoadSceneItem(_mapPath, _MapOK, _MapFail);
                    _mapItem.StartLoad();
                    GameLoadingView.Instance.ShowSlider(true);
                }
            }

            //NavMesh
            _navMeshPath = _md.NavMeshPath;
            if (string.IsNullOrEmpty(_navMeshPath))
            {
                _navMeshOK = true;
            }
            else
            {
                _navMeshOK = false;
                // Each resource request reports back through its handler; a null item from the
                // navmesh request aborts the whole load in _NavMeshOK.
                ResManager.Instance.LoadRes(_navMeshPath, _NavMeshOK, null, LoadPriority.Normal);
            }

            //NavMeshLink
            _navMeshLinkPath = _md.NavMeshLinkPath;
            if (string.IsNullOrEmpty(_navMeshLinkPath))
            {
                _navMeshLinkOK = true;
            }
            else
            {
                _navMeshLinkOK = false;
                ResManager.Instance.LoadRes(_navMeshLinkPath, _NavMeshLinkOK, null, LoadPriority.Normal);
            }

            //小地图
            _minimapPath = _md.MinimapPath;
            if (string.IsNullOrEmpty(_minimapPath))
            {
                _minimapOK = true;
                _hasMinimap = false;
            }
            else
            {
                _minimapOK = false;
                // _hasMinimap stays false until _MinimapOK receives an actual item.
                _hasMinimap = false;
                ResManager.Instance.LoadRes(_minimapPath, _MinimapOK, null, LoadPriority.Normal);
            }

            _loading = true;
            // Needed because every part may already be ready here (empty paths, reused scene or
            // synchronous handlers) while earlier _JobDone calls returned early on _loading being
            // false.
            _JobDone();
        }

        void _Crash()
        {
            // Releases everything including the scene, then hands the callbacks the failure by
            // running them once; Done stays false so callers can tell it failed.
            Dispose(true);

            if (_action != null)
            {
                var cb = _action;
                _action = null;
                cb();
            }
        }

        void _MapOK(UnityEngine.Object obj)
        {
            // 释放上一张地图
            if (_lastMapItem != null && _lastMapItem != _mapItem)
            {
                _lastMapItem.Dispose(null);
            }
            _mapOK = true;
            // GL.Clear here clears only the colour buffer to black, leaving depth untouched.
            GL.Clear(false, true, Color.black);
            _JobDone();
        }

        void _MapFail()
        {
            _Crash();
        }

        /// <summary>
        /// A missing navmesh is fatal and goes through _Crash, unlike the link and minimap
        /// handlers, which accept a null item and still mark their part ready.
        /// </summary>
        void _NavMeshOK(LoadResult lr)
        {
            if (lr.item != null)
            {
                _navMeshOK = true;
                _navMeshItem = lr.item;
                _JobDone();
            }
            else
                _Crash();
        }

        void _NavMeshLinkOK(LoadResult lr)
        {
            if (lr.item != null)
            {
                _navMeshLinkOK = true;
                _navMeshLinkItem = lr.item;
                _JobDone();
            }
            else
            {
                _navMeshLinkOK = true;
                _JobDone();
            }
        }

        void _MinimapOK(LoadResult lr)
        {
            if (lr.item != null)
            {
                _hasMinimap = true;
                _minimapOK = true;
                _minimapItem = lr.item;
                _JobDone();
            }
            else
            {
                _hasMinimap = false;
                _minimapOK = true;
                _JobDone();
            }
        }

        void _JobDone()
        {
            // Every completion handler lands here, and only the final one to arrive (with _loading
            // set) passes this gate and runs _Combine.
            if (!_loading || !_mapOK || !_navMeshOK || !_navMeshLinkOK || !this._minimapOK)
                return;

            _Combine();
            DynamicLoadMgr.CreateIfNeed();
        }

        void _Combine()
        {
            GL.Clear(false, true, Color.black);

            // 寻路数据
            if (_navMeshItem != null)
            {
                var data = _navMeshItem.res as UnityEngine.AI.NavMeshData;
                // The navmesh resource is cast to NavMeshData; the link resource below is read as
                // a TextAsset's raw bytes.
                MMO.Game.PathFinder.PathFinder.Instance.SetGraphData(data);
            }

            if (_navMeshLinkItem != null)
            {
                MMO.Game.PathFinder.PathFinder.Instance.AddNavMeshLink((_navMeshLinkItem.res as TextAsset).bytes);
            }


            // The scene is made active only when the request asks for it, and only when a scene
            // item exists.
            if (_md.AfterLoadActive)
            {
                if(_mapItem!=null)
                    _mapItem.SetSceneActiveState(true);
            }

            // 小地图数据
            if (_minimapItem != null)
            {
                InitMatrix4x4((_minimapItem.res as TextAsset).bytes);
            }

            // Obstacles are gathered from the scene and then all deactivated, so every one starts
            // switched off until SetObstacleState enables it.
            InitObs();
            HideObstacles();
            CombineMeshesUtil.InitCombineMeshes();

            // 延迟回调
            if (_sameMap)
            {
                // The handle is kept so _Cancel can stop this coroutine if another load or Dispose
                // starts within the 0.5 s.
                _delayCb = CoroutineHelper.Instance.StartCoroutine(DelaySceneCb());
            }
            else
            {
                FinishLoad();
            }
        }

        void FinishLoad()
        {
            // Marks completion before running the callbacks, so a callback already sees Done as
            // true.
            _loading = false;
            _done = true;

            var cb = _action;
            _action = null;
            if (cb != null)
                cb();
        }

        System.Collections.IEnumerator DelaySceneCb()
        {
            yield return new WaitForSeconds(0.5f);
            FinishLoad();
        }

        void InitMatrix4x4(byte[] bytes)
        {
            System.IO.MemoryStream ms = new System.IO.MemoryStream(bytes);
            System.IO.BinaryReader r = new System.IO.BinaryReader(ms);

            // BinaryReader.ReadString reads a length-prefixed string; the whole minimap resource
            // is expected to be that one JSON text.
            string json = r.ReadString();

            MinimapJson mj = MinimapJson.FromJson(json);
            _fov = mj.fov;
            _worldToCamera = mj.worldToCamera;
            _cameraToWorld = mj.cameraToWorld;
            _projection = mj.projection;

            ms.Close();
            ms.Dispose();
            r.Close();
        }

        public Vector2 GetOnScreenPos(Vector3 scenePos, int screenW, int screenH)
        {
            // Returns Vector2.zero whenever no minimap data was loaded for the current map.
            if (!_hasMinimap || !_minimapOK || _minimapPath == "")
            {
                return Vector2.zero;
            }

            return MapUtil.OnScreenPos(_worldToCamera, _projection, scenePos, screenW, screenH);
        }

        public bool RayFromMatrix4x4(int x, int y, int screenW, int screenH, out Vector3 groundPos)
        {
            // Uses the stored camera matrix and fov with no minimap check; before any minimap has
            // loaded they are zero.
            return MapUtil.RayFromMatrix4x4(_cameraToWorld, _fov, x, y, screenW, screenH, out groundPos);
        }

        void InitObs()
        {
            // Reads the active scene's root objects and registers each child of a root named
            // "Obstacles" by its name; on a duplicate name the first child is kept and a warning
            // is logged.
            Scene scene = SceneManager.GetActiveScene();
            var oo = scene.GetRootGameObjects();
            string rootName = "Obstacles";
            for(int i=0;i<oo.Length;++i)
            {
                var o = oo[i];
                if (o.name != rootName) continue;

                for (int k= o.transform.childCount,j=0;j<k;++j)
                {
                    var c = o.transform.GetChild(j );
                    var n = c.name;
                    if (false == _obstacles.ContainsKey(n))
                    {
                        _obstacles.Add(n, c.gameObject);
                    }
                    else
                    {
                        ZLogger.Warning("Has more than one obstacle with name {0}", c.name);
                    }
                }
            }
        }

        public bool HasObstacle(string id)
        {
            return _obstacles.ContainsKey(id);
        }

        /// <summary>
        /// Builds a carving box NavMeshObstacle; carveOnlyStationary with a zero time-to-stationary
        /// carves as soon as the obstacle is still. Parented under the "Obstacles" root when
        /// GameObject.Find locates an active one, otherwise left at scene root; pos is a world
        /// position.
        /// </summary>
        public void AddBosObstacle(string id, Vector3 pos, Vector3 size)
        {
            if(false==_obstacles.ContainsKey(id))
            {
                GameObject obstaclesRoot = GameObject.Find("Obstacles");

                GameObject go = new GameObject(id);
                if (obstaclesRoot != null)
                {
                    go.transform.SetParent(obstaclesRoot.transform);
                }

                go.transform.position = pos;

                NavMeshObstacle box = go.AddComponent<NavMeshObstacle>();
                box.shape = NavMeshObstacleShape.Box;
                box.carving = true;
                box.carvingTimeToStationary = 0.0f;
                box.carveOnlyStationary = true;
                box.size = size;

                _obstacles.Add(id, go);
            }else
            {
                ZLogger.Warning("Already has obstacle with id {0}", id);
            }
        }

        /// <summary>
        /// Same as AddBosObstacle but with a capsule shape sized by radius; an existing id is left
        /// unchanged and only logged.
        /// </summary>
        public void AddCapsuleObstacle(string id, Vector3 pos, float radius)
        {
            if (false == _obstacles.ContainsKey(id))
            {
                GameObject obstaclesRoot = GameObject.Find("Obstacles");

                GameObject go = new GameObject(id);
                if (obstaclesRoot != null)
                {
                    go.transform.SetParent(obstaclesRoot.transform);
                }

                go.transform.position = pos;

                NavMeshObstacle cap = go.AddComponent<NavMeshObstacle>();
                cap.shape = NavMeshObstacleShape.Capsule;
                cap.carving = true;
                cap.carvingTimeToStationary = 0.0f;
                cap.carveOnlyStationary = true;
                cap.radius = radius;

                _obstacles.Add(id, go);
            }
            else
            {
                ZLogger.Warning("Already has obstacle with id {0}", id);
            }
        }


        /// <summary>
        /// Unlike the Add methods, pos is written as localPosition, relative to the obstacle's
        /// parent, and size is applied as the obstacle's radius.
        /// </summary>
        public void UpdateObstacle(string id, Vector3 pos, float size)
        {
            if (false == _obstacles.ContainsKey(id))
            {
                ZLogger.Warning("Update Obstacle fail, id is {0}", id);
            }
            else
            {
                _obstacles[id].transform.localPosition = pos;
                var obstacle = _obstacles[id].GetComponent<NavMeshObstacle>();
                obstacle.radius = size;
            }
        }

        public void RemoveObstacle(string id)
        {
            if (_obstacles.ContainsKey(id))
            {
                // DestroyImmediate removes the object in the same frame, and then the entry is
                // dropped from the table.
                GameObject.DestroyImmediate(_obstacles[id]);
                _obstacles.Remove(id);
            }
            else
            {
                ZLogger.Warning("Remove Obstacle fail, id is {0}", id);
            }
        }

        public void HideObstacles()
        {
            var em = _obstacles.GetEnumerator();
            while (em.MoveNext())
            {
                var obstacle = em.Current.Value;
                obstacle.SetActive(false);
            }
        }

        /// <summary>
        /// Returns false for an unknown id, true after setting the active state.
        /// </summary>
        public bool SetObstacleState(string id, bool state)
        {
            if (!_obstacles.ContainsKey(id))
                return false;

            _obstacles[id].SetActive(state);
            return true;
        }

        void _Cancel()
        {
            // Only acts while a load is in progress; it cancels each pending resource request by
            // its path and handler so late results cannot reach this item.
            if (!_loading)
                return;
            _loading = false;

            // The delayed callback of a reused scene must not finish the next load.
            if (_delayCb != null)
            {
                CoroutineHelper.Instance.StopCoroutine(_delayCb);
                _delayCb = null;
            }
            if (!string.IsNullOrEmpty(_navMeshPath))
            {
                ResManager.Instance.CancelLoadRes(_navMeshPath, _NavMeshOK);
            }
            if (!string.IsNullOrEmpty(_navMeshLinkPath))
            {
                ResManager.Instance.CancelLoadRes(_navMeshLinkPath, _NavMeshLinkOK);
            }

            if (!string.IsNullOrEmpty(_minimapPath))
            {
                ResManager.Instance.CancelLoadRes(_minimapPath, _MinimapOK);
            }
        }

        public void Dispose(bool disposeMap = true)
        {
            // Cancels first, so no handler from the old load can set a flag after the reset below.
            _Cancel();
            _done = false;
            _loading = false;

            //清除障碍物
            _obstacles.Clear();

            // 地图
            if (disposeMap)
            {
                _mapPath = null;
                _mapOK = false;
                if (_mapItem != null)
                {
                    // OnSceneUnload is passed so a load deferred by StartLoad can begin once the
                    // scene is gone.
                    _mapItem.Dispose(OnSceneUnload);
                    _mapItem = null;
                }
            }

            // 寻路
            if (_md != null && _md.EffectNavMesh)
            {
                // Clears path-finding data only when the current request affects the navmesh.
                MMO.Game.PathFinder.PathFinder.Instance.ClearGraphData();
            }

            _navMeshOK = false;
            _navMeshPath = null;
            if (_navMeshItem != null)
            {
                // Each loaded resource is handed back with ReleaseRef and its field cleared, so
                // repeated Dispose calls do not release it twice.
                _navMeshItem.ReleaseRef();
                _navMeshItem = null;
            }

            _navMeshLinkOK = false;
            _navMeshLinkPath = null;
            if (_navMeshLinkItem != null)
            {
                _navMeshLinkItem.ReleaseRef();
                _navMeshLinkItem = null;
            }

            // 小地图
            _hasMinimap = false;
            _minimapOK = false;
            _minimapPath = null;
            if (_minimapItem != null)
            {
                _minimapItem.ReleaseRef();
                _minimapItem = null;
            }
        }
    }
}
