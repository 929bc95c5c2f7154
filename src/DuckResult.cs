using UnityEngine;
using Zero.TelnoLio.Game;

/// <summary>
/// One owner's handle on an indexed asset. ReadyToWork starts a request; ILoad.OK is called
/// once per request (at once for index 0, with ob null for a failed load). The previous result
/// stays in use until Combine swaps the new one in.
/// </summary>
public class DuckResult
{
    private ILen _len;
    private ILoad _load;
    private int _resType;

    private bool _needLoad;
    private bool _ready;
    private DuckItem _item;
    private DuckItem _next;
    private Object _ob;

    public DuckResult SetInfo(ILen len, ILoad load, int resType)
    {
        _len = len;
        _load = load;
        _resType = resType;
        return this;
    }

    /// <summary>
    /// Whether the current request changes the result: something to load (index not 0), or a
    /// previous result to give back (index 0), so the owner's Knock and Combine run.
    /// </summary>
    public bool load
    {
        get { return _needLoad; }
    }

    public Object ob
    {
        get { return _ob; }
    }

    public Object res_ob
    {
        get { return _item != null ? _item.res_ob : null; }
    }

    public DuckMat duckMat
    {
        get { return _item != null ? _item.duckMat : null; }
    }

    public string using_path
    {
        get { return _item != null ? _item.path : (_next != null ? _next.path : ""); }
    }

    public void ReadyToWork(int index)
    {
        // A request still pending is dropped, so its late completion is never reported.
        if (_next != null)
        {
            _next.Dispose();
            _next = null;
        }
        _ready = false;
        _needLoad = index != 0;
        if (!_needLoad)
        {
            // Index 0 is "nothing": Combine gives the previous item back and holds no object.
            _needLoad = _item != null;
            _ready = true;
            _load.OK();
            return;
        }
        DuckRes res = DuckLoadMgr.Instance.GetDict(_resType).ReadyToWork(index, _resType);
        _next = DuckLoadMgr.Instance.GenDuckItem(res, this);
        _next.StartLoad();
    }

    public float GetLen(Transform tr)
    {
        return _len.GetLen(tr);
    }

    public void OK()
    {
        _ready = true;
        _load.OK();
    }

    /// <summary>
    /// Releases the previous result and makes the finished request current.
    /// </summary>
    public void Combine()
    {
        if (!_ready)
            return;
        _ready = false;
        DuckItem old = _item;
        _item = _next;
        _next = null;
        if (old != null)
            old.Dispose();
        _ob = _item != null ? _item.ob : null;
        GameObject go = _ob as GameObject;
        if (go != null)
            go.SetActive(true);
    }

    public void Dispose()
    {
        _ready = false;
        _needLoad = false;
        _ob = null;
        DuckItem item = _item, next = _next;
        _item = _next = null;
        if (next != null)
            next.Dispose();
        if (item != null)
            item.Dispose();
    }

    public void Del()
    {
        Dispose();
        _len = null;
        _load = null;
        DuckLoadMgr.Instance.RecycleDuckResult(this);
    }
}
