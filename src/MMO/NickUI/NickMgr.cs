/*
 * Keeps a single manager that pools and drives UI objects for floating damage numbers and overhead
 * pads under a canvas layer. Init builds it, and the constructor finds or creates the number,
 * head-pad and cache layers and reads both cameras. InitSprite must register an image id before
 * GetImage can hand out copies of it. FlyNum takes a pooled NickOne, fills it with digit images
 * and adds it to the active list. Update advances that list each frame until a number finishes and
 * Del returns its images, rect and itself to the pools. Clear releases the active objects, and
 * Destroy also discards the pools and the cache layer.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using MMO.SC;

namespace MMO.NickUI
{
    public class NickMgr
    {
        #region singleton
        /// <summary>
        /// Stays null until Init runs; each Init call replaces it with a new manager.
        /// </summary>
        static NickMgr _instance = null;
        public static NickMgr Instance {
            get {
                return _instance;
            }
        }
        #endregion

        private Transform _nickLayer;
        private Transform _headLayer;
        private Transform _numLayer;
        private Transform _cachePool;

        /// <summary>
        /// Each pool pairs a queue with a count kept beside it. The Get methods dequeue only while
        /// the count is positive and the Recycle methods raise it, so the two must change together.
        /// </summary>
        private Queue<GameObject> _rectList;
        private int _rectCount;
        private Queue<NickOne> _nickList;
        private int _nickCount;
        /// <summary>
        /// One pad queue and count per pad type, indexed 0 to NickDefine.resNum - 1.
        /// </summary>
        private Queue<BaseNickPad>[] _padList;
        private int[] _padCount;
        private List<NickOne> _updateOneList;
        private List<BaseNickPad> _updatePadList;
        /// <summary>
        /// Image queues keyed by image id; the first object that InitSprite adds stays as the
        /// template GetImage clones.
        /// </summary>
        private Dictionary<int, Queue<GameObject>> _spritePool;
        private int _spriteCount;

        public Camera main;
        public Camera ui;

        private NickMgr()
        {
            // GameObject.Find returns null when the path is missing, so the layer is null then.
            _nickLayer = GameObject.Find("URoot/Canvas/NickLayer")?.transform;
            // Without this layer the rest of construction is skipped, so the pools and cameras
            // stay unset.
            if (_nickLayer == null)
            {
                Zero.TelnoLio.Base.ZLogger.Error("NickLayer 找不到");
                return;
            }

            _numLayer = _nickLayer.Find("FightFlyPad");
            if (_numLayer == null)
            {
                _numLayer = new GameObject("FightFlyPad", typeof(RectTransform)).transform;
                _numLayer.SetParent(_nickLayer, false);
                // Placed first so the layer draws under its siblings. When both layers are created
                // here, the head layer, made later, ends up first, so the number layer draws above
                // it.
                _numLayer.SetAsFirstSibling();
            }
            _numLayer.gameObject.layer =Zero.TelnoLio.Game.LayerType.Layer_Ignore_Raycast_L;

            _headLayer = _nickLayer.Find("HeadPadLayer");
            if (_headLayer == null)
            {
                _headLayer = new GameObject("HeadPadLayer", typeof(RectTransform)).transform;
                _headLayer.SetParent(_nickLayer, false);
                _headLayer.SetAsFirstSibling();
            }
            _headLayer.gameObject.layer = Zero.TelnoLio.Game.LayerType.Layer_Ignore_Raycast_L;

            _cachePool = _nickLayer.Find("_Nick_");
            if (_cachePool == null)
            {
                _cachePool = new GameObject("_Nick_", typeof(RectTransform)).transform;
                _cachePool.SetParent(_nickLayer);
                // Pooled objects are parked here, at world position -1000 on each axis.
                _cachePool.position = Vector3.one * -1000;
            }
            _cachePool.gameObject.layer = Zero.TelnoLio.Game.LayerType.Layer_NoCamera_L;

            _rectList = new Queue<GameObject>();
            _rectCount = 0;
            _nickList = new Queue<NickOne>();
            _nickCount = 0;
            _padList = new Queue<BaseNickPad>[NickDefine.resNum];
            _padCount = new int[NickDefine.resNum];
            for (int i = 0; i < NickDefine.resNum; i++)
            {
                _padList[i] = new Queue<BaseNickPad>();
                _padCount[i] = 0;
            }
            _updateOneList = new List<NickOne>();
            _updatePadList = new List<BaseNickPad>();

            _spritePool = new Dictionary<int, Queue<GameObject>>();
            _spriteCount = 0;

            main = Zero.TelnoLio.Game.GameCameraManager.Instance.GetMainCamera();
            ui = Zero.TelnoLio.Game.GameCameraManager.Instance.GetUICamera();
        }

        public static void Init()
        {
            _instance = new NickMgr();
        }

        /// <summary>
        /// Does nothing for an id that is already registered. The object created here becomes the
        /// template for that id, and its size is taken from the sprite in the callback once the
        /// sprite is assigned.
        /// </summary>
        public void InitSprite(int id,string atlas,string icon)
        {
            if (_spritePool.ContainsKey(id)) return;
            Queue<GameObject> list = new Queue<GameObject>();
            _spritePool.Add(id, list);
            GameObject go = Zero.TelnoLio.Game.DuckLoadMgr.Instance.GetEmptyGo();
            go.AddComponent<RectTransform>();
            go.transform.SetParent(_cachePool);
            go.transform.localPosition = Vector3.zero;
            Image image = go.AddComponent<Image>();
            image.raycastTarget = false;
            
            Zero.TelnoLio.UI.USpriteMgr.Instance.SetImageSprite(atlas, icon ,image , NickDefine.prepareAtlas, NickDefine.prepareName, delegate {
                go.GetComponent<RectTransform>().sizeDelta = new Vector2(image.sprite.rect.width,image.sprite.rect.height);
            });

            list.Enqueue(go);
            _spriteCount++;
        }

        public GameObject GetImage(int id)
        {
            Queue<GameObject> list = _spritePool[id];
            // Dequeues only while more than the template remains; with just the template left it
            // returns a clone, so the queue never empties. An id never passed to InitSprite throws
            // KeyNotFoundException.
            if (list.Count > 1)
            {
                _spriteCount--;
                return list.Dequeue();
            }
            return GameObject.Instantiate(list.Peek());
        }

        public void RecycleImage(int id, GameObject go)
        {
            _spriteCount++;
            go.transform.SetParent(_cachePool);
            go.transform.localPosition = Vector3.zero;
            _spritePool[id].Enqueue(go);
        }

        /// <summary>
        /// Reuses a parked rect or makes an empty object with a RectTransform; the caller sets its
        /// parent and transform.
        /// </summary>
        public GameObject GetRect()
        {
            if (_rectCount > 0)
            {
                _rectCount--;
                return _rectList.Dequeue();
            }
            GameObject go = Zero.TelnoLio.Game.DuckLoadMgr.Instance.GetEmptyGo();
            go.AddComponent<RectTransform>();
            return go;
        }

        public void RecycleRect(GameObject go)
        {
            _rectCount++;
            _rectList.Enqueue(go);
            go.transform.SetParent(_cachePool);
            go.transform.localPosition = Vector3.zero;
        }

        public void FlyNum(int value, int preIndex, int super,Vector3 from, Vector3 dir, float angle, float rate, int level, float scale)
        {
            // Runs only while both cameras are enabled; otherwise the number is dropped.
            if (this.main.enabled && this.ui.enabled)
            {
                NickOne one = GetNickOne();

                one.GetNum(value, preIndex, super);

                // Turns dir by a random angle within ±angle degrees about z and scales it by 1 + a
                // random value within ±rate. Vector3.Lerp clamps that factor to [0, 1], so the
                // length can only shrink.
                dir = Vector3.Lerp(Vector3.zero, Quaternion.AngleAxis(UnityEngine.Random.Range(-angle, angle), Vector3.forward) * dir, 1 + UnityEngine.Random.Range(-rate, rate));
                if (Mathf.Abs(dir.y) < Mathf.Abs(dir.x)) dir *= 2;

                one.Fly(from, dir, level, scale);
                _updateOneList.Add(one);
            }
        }

        /// <summary>
        /// The pad comes from the pool or the factory, sits under the head layer and joins the
        /// active pad list, which RecycleNickPad checks.
        /// </summary>
        public BaseNickPad BindHeadPad(SCV scv,int type)
        {
            BaseNickPad one = GetNickPad(type);
            _updatePadList.Add(one);
            one.BindSCV(scv);
            return one;
        }

        NickOne GetNickOne()
        {
            if (_nickCount > 0)
            {
                _nickCount--;
                return _nickList.Dequeue().SetInfo(_numLayer);
            }
            else
            {
                return new NickOne().SetInfo(_numLayer);
            }
        }

        public void RecycleNickOne(NickOne one)
        {
            _nickCount++;
            _nickList.Enqueue(one);
        }

        /// <summary>
        /// type indexes both the pad pools and NickDefine.genAction, so it must be below
        /// NickDefine.resNum.
        /// </summary>
        BaseNickPad GetNickPad(int type)
        {
            if (_padCount[type] > 0)
            {
                _padCount[type]--;
                return _padList[type].Dequeue().SetInfo(_headLayer);
            }
            else
            {
                return NickDefine.genAction[type](type).SetInfo(_headLayer);
            }
        }

        public void RecycleNickPad(BaseNickPad one,GameObject root, int type)
        {
            // Only pads still in the active list are pooled, so recycling the same pad twice
            // enqueues it only once.
            if (_updatePadList.Contains(one))
            {
                _updatePadList.Remove(one);

                root.transform.SetParent(_cachePool);
                root.transform.localPosition = Vector3.zero;

                _padCount[type]++;
                _padList[type].Enqueue(one);
            }
        }

        public void Update(float deltaTime)
        {
            if (this.main.enabled && this.ui.enabled)
            {
                // Walks backwards so that RemoveAt does not skip the next entry. NickOne.Update
                // returns true once its last phase ends, and Del then hands the number back to the
                // pools. While either camera is disabled, no number advances.
                for (int i = _updateOneList.Count - 1; i >= 0; i--)
                {
                    if (_updateOneList[i].Update(deltaTime, main, ui))
                    {
                        _updateOneList[i].Del();
                        _updateOneList.RemoveAt(i);
                    }
                }
            }
        }

        public void ClearOne()
        {
            // Releases only the active numbers and leaves bound pads in place.
            for (int i = _updateOneList.Count - 1; i >= 0; i--) _updateOneList[i].Del();
            _updateOneList.Clear();
        }

        public void Clear()
        {
            for (int i = _updateOneList.Count - 1; i >= 0; i--) _updateOneList[i].Del();
            _updateOneList.Clear();
            for (int i = _updatePadList.Count - 1; i >= 0; i--) _updatePadList[i].Del();
            _updatePadList.Clear();
        }

        public void Destroy()
        {
            // Clear runs first; then pooled pads are destroyed and parked rects are removed with
            // DestroyImmediate.
            Clear();
            _nickCount = 0;
            _nickList.Clear();
            for (int i = 0; i < NickDefine.resNum; i++)
            {
                while (_padCount[i] > 0)
                {
                    _padCount[i]--;
                    _padList[i].Dequeue().Destroy();
                }
            }

            // The pad pools are set to null, so the manager cannot hand out pads after this; Init
            // makes a new one.
            _padCount = null;
            _padList = null;

            while (_rectCount > 0)
            {
                _rectCount--;
                GameObject.DestroyImmediate(_rectList.Dequeue());
            }
            var pools = _spritePool.GetEnumerator();
            if (pools.MoveNext())
            {
                var cur = pools.Current.Value;
                while (cur.Count > 0) GameObject.DestroyImmediate(cur.Dequeue());
            }

            _spritePool.Clear();

            // Destroying the cache layer also destroys every pooled object still parked under it.
            GameObject.DestroyImmediate(_cachePool.gameObject);
        }
    }
}
