using System.Collections.Generic;
using UnityEngine;
using Zero.TelnoLio.Base;
using Zero.TelnoLio.Game;
using Zero.TelnoLio.Utils;

/// <summary>
/// One indexed asset of a DuckLoadDict: loads it through ResManager, hands out instances
/// (cached ones first, then one new copy a frame for the nearest waiter), takes them back into
/// its cache and trims cache and asset when they are no longer needed.
/// A GameObject asset hands out instances; any other asset (a Material) hands out itself.
/// </summary>
public class DuckRes
{
    private int _index;
    private DuckLoadDict _dict;
    private int _resType;
    private string _path;

    private bool _needLoad = true;
    private bool _loading;
    private bool _done;
    private ResItem _resItem;
    private Object _resOb;
    private DuckMat _duckMat;

    private List<DuckItem> _waitList = new List<DuckItem>();
    private Stack<GameObject> _cache = new Stack<GameObject>();
    private int _useCount;
    private int _maxCount;
    private int _needCount;

    public DuckRes(int index, DuckLoadDict dict, int resType)
    {
        _index = index;
        _dict = dict;
        _resType = resType;
        _path = StrForCS.GetStr(index);
    }

    /// <summary>
    /// True while the asset is neither loaded nor queued: when new and after an unload.
    /// </summary>
    public bool needLoad
    {
        get { return _needLoad; }
        set { _needLoad = value; }
    }

    public Object res_ob
    {
        get { return _resOb; }
    }

    public string path
    {
        get { return _path; }
    }

    public DuckMat duckMat
    {
        get { return _duckMat; }
    }

    public bool waitForNew
    {
        get { return _waitList.Count > 0; }
    }

    public void ExcuteLoad()
    {
        _loading = true;
        ResManager.Instance.LoadRes(_path, _LoadFinished, null, LoadPriority.Normal);
    }

    private void _LoadFinished(LoadResult lr)
    {
        _loading = false;
        DuckDefine.loadCount--;
        _resItem = lr.item;
        _resOb = _resItem != null ? _resItem.res : null;
        if (_resOb == null)
            ZLogger.Error("DuckRes load fail: {0} ({1})", _index, _path);
        if (_resOb is Material)
            _duckMat = new DuckMat(_resOb as Material);
        _done = true;
        _dict.LoadDone(this);
    }

    public void StartLoad(DuckItem item)
    {
        _waitList.Add(item);
    }

    /// <summary>
    /// Serves one waiter without instantiating: a cached instance, the asset itself when it is
    /// not a GameObject, or nothing when the load failed. False when no waiter can be served so.
    /// </summary>
    public bool CacheForNew()
    {
        if (_waitList.Count == 0)
            return false;
        Object ob;
        if (_resOb is GameObject)
        {
            if (_cache.Count == 0)
                return false;
            GameObject go = _cache.Pop();
            DuckDefine.cacheCount--;
            go.transform.SetParent(null, false);
            ob = go;
        }
        else
            ob = _resOb;
        _Serve(_Nearest(), ob);
        return true;
    }

    /// <summary>
    /// Instantiates one copy for the nearest waiter.
    /// </summary>
    public bool NewGo()
    {
        if (_waitList.Count == 0 || !(_resOb is GameObject))
            return false;
        _Serve(_Nearest(), Object.Instantiate(_resOb));
        return true;
    }

    private int _Nearest()
    {
        int best = 0;
        if (_waitList.Count > 1)
        {
            Transform center = DuckLoadMgr.Instance.center;
            float bestLen = _waitList[0].GetLen(center);
            for (int i = 1; i < _waitList.Count; i++)
            {
                float len = _waitList[i].GetLen(center);
                if (len > bestLen)
                {
                    bestLen = len;
                    best = i;
                }
            }
        }
        return best;
    }

    private void _Serve(int i, Object ob)
    {
        // Taken off the list first: OK may dispose the item or start new requests.
        DuckItem item = _waitList[i];
        _waitList.RemoveAt(i);
        _useCount++;
        item.OK(ob);
    }

    /// <summary>
    /// Takes back an item: a served instance goes to the cache (or is destroyed for NoCache or
    /// a full cache), a waiting item is dropped.
    /// </summary>
    public void Dispose(DuckItem item)
    {
        if (!item.done)
        {
            _waitList.Remove(item);
            return;
        }
        _useCount--;
        GameObject go = item.ob as GameObject;
        if (go == null || go == _resOb)
            return;
        if (_resType == DuckDefine.ResType_NoCache || DuckDefine.cacheCount >= DuckDefine.cacheMaxLimit)
        {
            Object.Destroy(go);
            return;
        }
        go.transform.SetParent(DuckLoadMgr.Instance.cachePool, false);
        _cache.Push(go);
        DuckDefine.cacheCount++;
    }

    /// <summary>
    /// Each frame: the peak number of instances in use or wanted.
    /// </summary>
    public void CalcMaxCount()
    {
        int count = _useCount + _waitList.Count;
        if (count > _maxCount)
            _maxCount = count;
    }

    /// <summary>
    /// Each unLoadTime: the peak of the period becomes the number worth keeping.
    /// </summary>
    public void CalcNeedCount()
    {
        _needCount = _maxCount;
        _maxCount = _useCount + _waitList.Count;
    }

    /// <summary>
    /// Frees one thing beyond the need: a surplus cached copy, else the whole asset when
    /// nothing uses or wants it. The dict removes an unloaded asset after its update loop.
    /// </summary>
    public bool Recycle()
    {
        if (_cache.Count > 0 && _useCount + _cache.Count > _needCount)
        {
            Object.Destroy(_cache.Pop());
            DuckDefine.cacheCount--;
            return true;
        }
        if (_needCount > 0 || _useCount > 0 || _waitList.Count > 0 || _cache.Count > 0)
            return false;
        _Unload();
        _needLoad = true;
        _dict.DisposeDone(this, true);
        return true;
    }

    private void _Unload()
    {
        _done = false;
        while (_cache.Count > 0)
        {
            Object.Destroy(_cache.Pop());
            DuckDefine.cacheCount--;
        }
        if (_duckMat != null)
            _duckMat.Destroy();
        _duckMat = null;
        _resOb = null;
        if (_resItem != null)
            _resItem.ReleaseRef();
        _resItem = null;
    }

    /// <summary>
    /// Shutdown: a load in flight is cancelled; the asset is unloaded unless instances are still
    /// in use, which the dict then reports.
    /// </summary>
    public void Destroy()
    {
        _waitList.Clear();
        if (_loading)
        {
            _loading = false;
            ResManager.Instance.CancelLoadRes(_path, _LoadFinished);
            DuckDefine.loadCount--;
        }
        if (_done && _useCount == 0)
        {
            _Unload();
            _dict.DisposeDone(this, false);
        }
    }
}
