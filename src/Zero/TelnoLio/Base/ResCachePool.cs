/*
 * Caches ResItems under caller-chosen path keys and releases unused ones gradually. A dictionary
 * gives lookup and a parallel list gives an ordered view. Every add and remove updates both, and
 * the sweeps walk the list by index from its end. Update starts a sweep every CHECK_TIME seconds
 * and then runs one step every CHECK_STEP_TIME seconds. Each step destroys items whose refCount is
 * zero or less and whose requestTime is older than CLEAR_TIME, within per-step limits.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Zero.TelnoLio.Base
{
    public class ResCachePool
    {
        /// <summary>
        /// The fields are static, so the new values apply to every pool instance.
        /// </summary>
        public static void SetUpdateParam(float checkTime, int checkDelMaxNum, float checkStepTime, int checkStepNum, float clearTime)
        { 
            CHECK_TIME = checkTime;
            CHECK_DEL_MAX_NUM = checkDelMaxNum;
            CHECK_STEP_TIME = checkStepTime;
            CHECK_STEP_NUM = checkStepNum;
            CLEAR_TIME = clearTime;
        }

        static float CHECK_TIME = 30.0f;//减少检查间隔，可以增加减少内存的频率
        static int CHECK_DEL_MAX_NUM = 10;//增加每次释放数量，可以增加减少内存的速度
        static float CHECK_STEP_TIME = 0.3f;
        static int CHECK_STEP_NUM = 20;
        static float CLEAR_TIME = 60.0f;//缩短资源保留时间，可以增加减少内存速度
        /// <summary>
        /// Lets a list entry map back to its dictionary key during removal.
        /// </summary>
        public struct StrResItemData
        {
            public string resPath;
            public ResItem item;
            public StrResItemData(string r, ResItem i)
            {
                resPath = r;
                item = i;
            }
        }

        private Dictionary<string, ResItem> _pools = new Dictionary<string, ResItem>(); //key : ResRootPath
        private List<StrResItemData> _listPools = new List<StrResItemData>();
        private float _lastCheckTime = 0;

        private bool _isInStepClearup = false;
        private float _lastCheckStepTime = 0.0f;
        /// <summary>
        /// Next list index a sweep examines, moving down toward 0; a sweep is under way while
        /// _isInStepClearup is true.
        /// </summary>
        private int _curCheckIdx = -1;
        /// <summary>
        /// key : 请求资源的路径，不同功能模块需要保证key的唯一性
        /// value : 请求到的ResItem
        /// </summary>
        /// <param name="resPath"></param>
        /// <returns></returns>
        public ResItem RequestResItem(string resPath)
        {
            // On a hit the item's RequestUse is called before it is returned; a miss returns null.
            ResItem item = null;
            if (_pools.TryGetValue(resPath, out item))
            {
                item.RequestUse();
            }
            return item;
        }

        /// <summary>
        /// key : 请求资源的路径，不同功能模块需要保证key的唯一性
        /// value : 请求到的ResItem
        /// </summary>
        /// <param name="resPath"></param>
        /// <returns></returns>
        public ResItem OnlyGetResItem(string resPath)
        {
            // Same lookup without calling RequestUse.
            ResItem item = null;
            _pools.TryGetValue(resPath, out item);
            return item;
        }

        /// <summary>
        /// key : 请求资源的路径，不同功能模块需要保证key的唯一性
        /// value : 请求到的ResItem
        /// </summary>
        /// <param name="resPath"></param>
        /// <returns></returns>
        public void AddResItem(string resPath, ResItem item)
        {
            // An existing key is logged and the new item is not stored, so it stays with the
            // caller.
            if (!_pools.ContainsKey(resPath))
            {
                _pools.Add(resPath, item);
                _listPools.Add(new StrResItemData(resPath, item));
            }
            else
            {
                ZLogger.Error("AddResItem({0}, {1}) already exsit, not cache", resPath, item);
            }
        }

        /// <summary>
        /// Unlinks the item from both collections without destroying it; a missing key is logged
        /// and returns null.
        /// </summary>
        public ResItem RemoveResItem(string resPath)
        {
            ResItem item = null;
            if (_pools.TryGetValue(resPath, out item))
            {
                var cnt = _listPools.Count;
                for (int i = 0; i < cnt; i++)
                {
                    if (_listPools[i].item == item)
                    {
                        _listPools.RemoveAt(i);
                        break;
                    }
                }
                _pools.Remove(resPath);
            }
            else
            {
                ZLogger.Error("DelResItem({0}) not exsit", resPath);
            }
            return item;
        }

        /// <summary>
        /// Matches by reference; if the item is not cached nothing changes and the same item is
        /// returned.
        /// </summary>
        public ResItem RemoveResItem(ResItem ri)
        {
            var cnt = _listPools.Count;
            for (int i = 0; i < cnt; i++)
            {
                if (_listPools[i].item == ri)
                {
                    _pools.Remove(_listPools[i].resPath);
                    _listPools.RemoveAt(i);
                    break;
                }
            }
            return ri;
        }

        public void Update()
        {
            //清理不用的资源
            float nowTime = TimeHelper.curRealtime;
            // _lastCheckTime starts at 0, so with the defaults the first sweep begins once real
            // time passes 30 seconds.
            if (false == _isInStepClearup)
            {
                if (nowTime > _lastCheckTime + CHECK_TIME)
                {
                    _isInStepClearup = true;
                    // Resetting the step time to 0 lets the first step run on the next Update, and
                    // the start index is clamped by StepClearup.
                    _lastCheckStepTime = 0.0f;
                    _curCheckIdx = _listPools.Count;
                    _lastCheckTime = nowTime;
                }
            }
            else
            {
                if (nowTime > _lastCheckStepTime + CHECK_STEP_TIME)
                {
                    StepClearup(CHECK_STEP_NUM, CHECK_DEL_MAX_NUM, CLEAR_TIME);
                    _lastCheckStepTime = nowTime;
                }
            }
        }

        /// <summary>
        /// 清理掉缓存池中不再使用的资源
        /// </summary>
        public void Clearup()
        {
            // Ignores age and removes every unreferenced item, walking backward so RemoveAt never
            // shifts unvisited entries.
            var cnt = _listPools.Count;
            for (int i = cnt - 1; i >= 0; i--)
            {
                if (_listPools[i].item.refCount <= 0)
                {
                    _listPools[i].item.Destroy();
                    _pools.Remove(_listPools[i].resPath);
                    _listPools.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Also requires the item to be older than clearTime and stops after clearNum removals;
        /// when the limit is hit early, only the most recently added end of the list is reached.
        /// </summary>
        public void Clearup(int clearNum, float clearTime)
        {
            var cnt = _listPools.Count;
            int c = 0;
            for (int i = cnt - 1; i >= 0; i--)
            {
                if (c < clearNum)
                {
                    if (_listPools[i].item.refCount <= 0 && TimeHelper.curRealtime > _listPools[i].item.requestTime + clearTime)
                    {
                        _listPools[i].item.Destroy();
                        _pools.Remove(_listPools[i].resPath);
                        _listPools.RemoveAt(i);
                        ++c;
                    }
                }
                else
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Examines at most stepNum entries downward from _curCheckIdx, clamped to the current list
        /// end. With 50 entries and 20 per step, the steps cover 49 to 30, 29 to 10 and 9 to 0, and
        /// the index then becomes -1, which ends the sweep.
        /// </summary>
        void StepClearup(int stepNum, int clearNum, float clearTime)
        {
            var cnt = _listPools.Count;
            if (_curCheckIdx >= cnt)
                _curCheckIdx = cnt - 1;

            if (_curCheckIdx >= 0)
            {
                int endIdx = _curCheckIdx - stepNum + 1;
                if (endIdx < 0)
                    endIdx = 0;

                int c = 0;
                for (int i = _curCheckIdx; i >= endIdx; i--)
                {
                    if (c < clearNum)
                    {
                        if (_listPools[i].item.refCount <= 0 && TimeHelper.curRealtime > _listPools[i].item.requestTime + clearTime)
                        {
                            _listPools[i].item.Destroy();
                            _pools.Remove(_listPools[i].resPath);
                            _listPools.RemoveAt(i);
                            ++c;
                        }
                    }
                    else
                    {
                        // The entry at i was not examined, so the next step resumes there.
                        endIdx = i + 1;
                        break;
                    }
                }

                _curCheckIdx = endIdx - 1;
                if (_curCheckIdx < 0)
                {
                    _isInStepClearup = false;
                }
            }
            else
            {
                _isInStepClearup = false;
            }
        }

        /// <summary>
        /// 将缓存池内所有的资源释放掉，无论它们是否还在被其它对象引用
        /// </summary>
        public void ClearAll()
        {
            // Items are destroyed even while referenced, then both collections are emptied.
            var cnt = _listPools.Count;
            for (int i = 0; i < cnt; i++)
            {
                _listPools[i].item.Destroy();
            }
            _pools.Clear();
            _listPools.Clear();
        }

        /// <summary>
        /// 记录当前缓存池的大小
        /// </summary>
        public string LogPoolState()
        {
            // Each line holds the name of basicRes, or of res when basicRes is null, then refCount
            // padded to three digits (7 prints as 007) and requestTime. After an exception the
            // text built so far is still logged and returned.
            string msg = "";
            try
            {
                var cnt = _listPools.Count;
                for (int i = 0; i < cnt; i++)
                {
                    string name = "";
                    UnityEngine.Object o = _listPools[i].item.basicRes;
                    if (null != o)
                    {
                        name = o.name;
                    }
                    else
                    {
                        o = _listPools[i].item.res;
                        if (null != o)
                            name = o.name;
                    }

                    msg += string.Format("\n{0}\t({1:000}/{2})",
                                                name,
                                                _listPools[i].item.refCount,
                                                _listPools[i].item.requestTime);
                }
            }
            catch (System.Exception e)
            {
                ZLogger.Error("LogPoolState Error ({0})", e.Message);
            }
            ZLogger.Info(msg);
            return msg;
        }
    }
}
