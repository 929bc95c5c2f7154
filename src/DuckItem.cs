/*
 * A reusable handle that ties one DuckRes to one DuckResult. SetInfo fills it, StartLoad asks the
 * DuckRes to load, and the DuckRes answers through OK, which records the object and passes the
 * news on to the DuckResult. Dispose releases the handle and returns it to DuckLoadMgr's pool.
 */
using UnityEngine;
using DuckEngine.AB;
using Zero.TelnoLio.Game;

public class DuckItem
{
    private DuckRes _res;
    private DuckResult _dr;
    private bool _done;
    private Object _ob;

    public DuckItem()
    {

    }

    public DuckItem SetInfo(DuckRes res, DuckResult dr)
    {
        // Done state is reset here because pooled instances come back through SetInfo after
        // Dispose.
        _done = false;
        _ob = null;
        _res = res;
        _dr = dr;
        return this;
    }

    public bool done
    {
        get
        {
            return _done;
        }
    }
    public Object ob
    {
        get
        {
            return _ob;
        }
    }
    public Object res_ob
    {
        get
        {
            return _res.res_ob;
        }
    }
    public string path
    {
        get
        {
            return _res.path;
        }
    }
    public DuckMat duckMat
    {
        get
        {
            return _res.duckMat;
        }
    }
    public float GetLen(Transform tr )
    {
        // The result grows as _dr.GetLen shrinks: with loadDis 20 and a length of 5 it is 15, and
        // any length past 20 makes it negative.
        return DuckDefine.loadDis - _dr.GetLen(tr);
    }
    public void StartLoad()
    {
        _res.StartLoad(this);
    }
    public void OK(Object ob)
    {
        _done = true;
        _ob = ob;
        _dr.OK();
    }
    public void Dispose()
    {
        // This call must run before _res is nulled. Clearing the fields before pooling keeps a
        // reused item from holding the old resource or result.
        _res.Dispose(this);
        _ob = null;
        _res = null;
        _dr = null;
        DuckLoadMgr.Instance.RecycleDuckItem(this);
    }
}
