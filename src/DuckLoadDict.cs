/*
 * Owns every DuckRes for one owner, keyed by index, and drives them once per frame. ReadyToWork
 * finds or creates a DuckRes and queues it for loading once. Update starts at most one queued load
 * per frame while the shared DuckDefine.loadCount stays below loadNum. It then walks the loaded
 * list so that resources can build or cache instances, recompute their counts once per unLoadTime
 * and recycle. DuckRes reports back through LoadDone and DisposeDone, and removals asked for with
 * recycle take effect only after the walk.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DuckEngine.AB;
using Zero.TelnoLio.Base;

public class DuckLoadDict
{
    //所有资源
    Dictionary<int, DuckRes> _dict;

	///等待加载
	int _waitCount;
	Queue<DuckRes> _waitLoadList;

	///加载完成
	int _doneCount;
	List<DuckRes> _doneList;

    //删除
    bool _dec = false;
    List<DuckRes> _decList;

    //update's fields
    List<DuckRes>.Enumerator iter;
    /// <summary>
    /// _recycleCounter counts frames down to the next recycle attempt, _recycleCount is the reload
    /// value picked from the Rc tables, and _recycleUnLoadTimer counts seconds until that value is
    /// picked again.
    /// </summary>
    int _recycleCounter = 1;
    int _recycleCount = 1;
    float _recycleUnLoadTimer = 0;

    /// <summary>
    /// Initializes a new instance of the <see cref="DuckLoadDict"/> class.
    /// </summary>
    public DuckLoadDict()
	{
		_dict = new Dictionary<int, DuckRes> ();

		_waitCount = 0;
		_waitLoadList = new Queue<DuckRes> ();

		_doneCount = 0;
		_doneList = new List<DuckRes> ();

        _dec = false;
        _decList = new List<DuckRes>();
    }

    /// <summary>
    /// 请求资源加载。
    /// </summary>
    /// <param name="index">Index.</param>
    /// <param name="resType">Res type.</param>
    public DuckRes  ReadyToWork(int index,int resType)
	{
		DuckRes ret = null;
		// Each index maps to one DuckRes for the life of the dictionary, so repeated requests
		// reuse the same object.
		if( !_dict.TryGetValue (index, out ret)) 
		{
			ret = new DuckRes (index, this, resType);
			_dict.Add (index, ret);

		}

        // needLoad is cleared here, so a DuckRes is queued only once even when it is requested
        // many times before it loads.
        if (ret.needLoad)
        {
            ret.needLoad = false;
            _waitCount++;
            _waitLoadList.Enqueue(ret);
        }
        return ret;
    }

	public void LoadDone(DuckRes duckRes)
	{
		_doneCount++;
		_doneList.Add (duckRes);
	}

    public void DisposeDone(DuckRes duckRes, bool recycle)
    {
        // This removal is deferred because it can arrive while _DoneUpdate walks _doneList, and
        // removing from a List under its enumerator makes MoveNext throw. _DoneUpdate applies the
        // removal after the walk.
        if (recycle)
        {
            _dec = true;
            _decList.Add(duckRes);            
        }
        else
        {
            _doneCount--;
            _doneList.Remove(duckRes);
        }
    }

    void _WaitLoadUpdate()
    {
        // loadCount is static, so the loadNum cap covers all DuckLoadDict instances together, and
        // each call starts at most one load.
        if (DuckDefine.loadCount < DuckDefine.loadNum && _waitCount > 0)
        {
            DuckDefine.loadCount++;
            _waitCount--;
            DuckRes ret = _waitLoadList.Dequeue();
            ret.ExcuteLoad();
        }
    }

    void _DoneUpdate(float deltaTime)
	{
        bool needRe = false;
        bool needCalc = false;
        if (_recycleUnLoadTimer > 0)
            _recycleUnLoadTimer -= deltaTime;
        else
        {
            // Every unLoadTime seconds the recycle pace is picked again: the first i with
            // cacheCount >= Rc_NumArr[i] sets _recycleCount. With the defaults (-1 and 1) it is
            // always 1, and if no threshold matches it is 0.
            _recycleUnLoadTimer = DuckDefine.unLoadTime;
            _recycleCount = 0;
            needCalc = true;
            int i = 0, len = DuckDefine.Rc_Len;
            for (; i < len; i++)
                if (DuckDefine.cacheCount >= DuckDefine.Rc_NumArr[i])
                {
                    _recycleCount = DuckDefine.Rc_CountArr[i];
                    break;
                }
        }
        // Trace with _recycleCount 1: on one frame the counter goes from 1 to 0 with no recycle;
        // on the next it is 0, is reset to 1 and needRe is set. That gives one recycle attempt
        // every other frame. With 0, a recycle is attempted every frame.
        if (_recycleCounter > 0)
            _recycleCounter--;
        else
        {
            _recycleCounter = _recycleCount;
            needRe = true;
        }

        iter = _doneList.GetEnumerator();
        DuckRes duckRes = null;
        bool needGo = true;
        while (iter.MoveNext())
        {
            duckRes = iter.Current;            

            duckRes.CalcMaxCount();
            if (duckRes.waitForNew)
            {
                // If the first CacheForNew succeeds, it is repeated until it fails. Only a
                // resource whose first try fails may call NewGo, and needGo lets at most one NewGo
                // succeed per frame across all resources.
                if (duckRes.CacheForNew())
                    do { } while (duckRes.CacheForNew());
                else
                {
                    if (needGo)
                    {
                        if (duckRes.NewGo())
                            needGo = false;
                    }
                }
            }

            // needCalc is true only on the frame the timer picked a new pace, so CalcNeedCount
            // runs once per unLoadTime for each loaded resource.
            if (needCalc)
                duckRes.CalcNeedCount();

            if (needRe)
            {
                if (duckRes.Recycle())//每次update只回收一个资源
                    needRe = false;
            }
        }

        // Applies the removals that DisposeDone queued, now that the enumeration of _doneList is
        // finished.
        if (_dec)
        {
            _dec = false;
            iter = _decList.GetEnumerator();            
            while (iter.MoveNext())
            {
                _doneCount--;
                _doneList.Remove(iter.Current);

            }
            _decList.Clear();
        }
    }

	public void Update(float deltaTime)
	{
		_WaitLoadUpdate ();
		_DoneUpdate (deltaTime);

	}

	public void Destroy()
	{
        Dictionary<int, DuckRes>.Enumerator iter = _dict.GetEnumerator();
        while (iter.MoveNext())
        {
            iter.Current.Value.Destroy();
        }
        // Checked after every DuckRes.Destroy has run. A nonzero _doneCount means loaded resources
        // were never disposed, and that is only logged.
        if (_doneCount > 0)
		{
            ZLogger.Error("doneCount:{1}  存在尚未释放", new object[] { _waitCount, _doneCount });
		}
		_waitLoadList.Clear();
		_doneList.Clear ();

		_dict.Clear ();
	}
}
