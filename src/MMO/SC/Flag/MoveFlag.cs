/*
 * Drives a Zealot's position through per-frame Update calls in one of three modes: a timed dash to
 * a point, a straight move at constant speed, or a constant-speed walk through a list of points.
 * Starting a mode clears the other two mode flags and replaces the pending callback, and a
 * finished move calls the callback once. The straight and list moves also turn the unit toward its
 * travel. They set the mix value to 1 when they start and to 0 when they arrive or stop.
 */
using System;

using UnityEngine;

namespace MMO.SC.Flag
{
    /// <summary>
    /// 移动打算放在管理器去管理
    /// 外界调用这个方法去完成移动
    /// </summary>
    public class MoveFlag
    {
        /// <summary>
        /// 绑定的场景角色
        /// </summary>
        private Zealot _scv;

        /// <summary>
        /// 回调函数
        /// </summary>
        private Action _callback;

        /// <summary>
        /// 角色当前的位置
        /// </summary>
        private Vector3 _nowPos;

        /// <summary>
        /// 角色移动的速度
        /// </summary>
        private float _speed;

        /// <summary>
        /// 角色单次路径的移动
        /// </summary>
        private bool _move;
        private Vector3 _dest;

        /// <summary>
        /// 角色列表移动的逻辑
        /// </summary>
        private bool _moveList;
        private Vector3[] _destList;
        /// <summary>
        /// _index is the point now being approached; _lastIndex is the final one, taken from the
        /// array length.
        /// </summary>
        private int _index;
        private int _lastIndex;

        /// <summary>
        /// 冲刺
        /// </summary>
        private bool _shift;
        private float _shiftTimer;
        private Vector3 _shiftDest;

        /// <summary>
        /// 构造函数
        /// </summary>
        public MoveFlag() { }

        /// <summary>
        /// 设置相关信息
        /// </summary>
        public MoveFlag SetInfo(Zealot scv)
        {
            _scv = scv;

            _move = false;
            _moveList = false;
            _shift = false;

            // The default speed of 5 (distance per unit of deltaTime) is set again on each
            // SetInfo, so a recycled flag does not keep an earlier ChangeSpeed.
            _speed = 5f;

            return this;
        }

        /// <summary>
        /// 返回冲刺状态
        /// </summary>
        public bool shift
        {
            get { return _shift; }
        }

        /// <summary>
        /// 返回移动状态
        /// </summary>
        public bool moving
        {
            get { return _move || _moveList; }
        }

        /// <summary>
        /// The callback is cleared before it is called, so a callback that starts a new move keeps
        /// the new callback it sets.
        /// </summary>
        private void _DoCallBack()
        {
            if (_callback != null)
            {
                Action ac = _callback;
                _callback = null;
                ac.Invoke();
            }
        }

        /// <summary>
        /// 改变移动速度
        /// </summary>
        /// <param name="speed"></param>
        public void ChangeSpeed(float speed)
        {
            _speed = speed;
        }

        /// <summary>
        /// 冲刺
        /// </summary>
        public void Shift(Vector3 dest, float time, Action callback)
        {
            // A dash neither turns the unit nor changes the mix value.
            _shift = true;
            _move = false;
            _moveList = false;

            _shiftTimer = time;
            _shiftDest = dest;

            _callback = callback;
        }

        /// <summary>
        /// 直线到达指定点
        /// </summary>
        public void MoveTo(Vector3 dest, Action callback)
        {
            _move = true;
            _shift = false;
            _moveList = false;

            _nowPos = _scv.pos;
            _dest = dest;

            _callback = callback;
            // Facing changes only when the destination is more than about 0.03 away (squared
            // distance above 0.001), so dir never gets a near-zero vector.
            if ((dest - _nowPos).sqrMagnitude > 0.001f) _scv.dir = dest - _nowPos;

            _scv.SetMixValue(1f, 0.25f);
        }

        /// <summary>
        /// 移动队列
        /// </summary>
        public void MoveList(Vector3[] dest, Action callback)
        {
            _moveList = true;
            _shift = false;
            _move = false;

            _nowPos = _scv.pos;
            _destList = dest;
            // The array itself is kept, not copied, so later changes the caller makes to it change
            // the path.
            _lastIndex = dest.Length - 1;
            _index = 0;

            _callback = callback;
            if ((dest[0] - _nowPos).sqrMagnitude > 0.001f) _scv.dir = dest[0] - _nowPos;

            _scv.SetMixValue(1f, 0.25f);
        }

        /// <summary>
        /// 强制停止
        /// </summary>
        public void ForceStop()
        {
            // Clears all three modes, including a dash; Stop below leaves a running dash active.
            _move = false;
            _moveList = false;
            _shift = false;
            _callback = null;

            _scv.SetMixValue(0f, 0.25f);
        }

        /// <summary>
        /// 停止移动
        /// </summary>
        public void Stop()
        {
            // 停止状态
            _move = false;
            _moveList = false;
            _callback = null;

            // 取消动画
            _scv.SetMixValue(0f, 0.25f);
        }

        /// <summary>
        /// 更新回调
        /// </summary>
        public void Update(float deltaTime)
        {
            // At most one mode is normally set, since each start method clears the others.
            if (_shift) _Shift(deltaTime);
            if (_move) _Move(deltaTime);
            if (_moveList) _MoveList(deltaTime);
        }

        /// <summary>
        /// 冲刺
        /// </summary>
        private void _Shift(float deltaTime)
        {
            // Each frame closes the gap by deltaTime over the remaining time: with 0.5 s left and
            // a 0.1 s frame, one fifth of the gap is covered. A frame at or past the remaining
            // time snaps to the target.
            if(deltaTime < _shiftTimer)
            {
                _scv.pos = Vector3.Lerp(_scv.pos, _shiftDest, deltaTime / _shiftTimer);
                _shiftTimer -= deltaTime;
            }
            else
            {
                _shift = false;
                _scv.pos = _shiftDest;
                _DoCallBack();
            }
        }
    
        /// <summary>
        /// 移动处理
        /// </summary>
        private void _Move(float deltaTime)
        {
            // t is the time still needed at _speed. With 10 units left and speed 5, t = 2, so a
            // 0.1 frame lerps 0.05 of the way, 0.5 units, which is speed times deltaTime.
            float t = Vector3.Distance(_nowPos, _dest) / _speed;
            if(deltaTime >= t)
            {
                _scv.pos = _dest;
                _move = false;
                _scv.SetMixValue(0f, 0.25f);
                _DoCallBack();
            }
            else
            {
                _nowPos = Vector3.Lerp(_nowPos, _dest, deltaTime / t);
                _scv.pos = _nowPos;
            }
        }

        /// <summary>
        /// 移动处理 列表
        /// </summary>
        private void _MoveList(float deltaTime)
        {
            float t = Vector3.Distance(_nowPos, _destList[_index]) / _speed;
            if(deltaTime >= t)
            {
                if(_index == _lastIndex)
                {
                    _scv.pos = _destList[_index];
                    _moveList = false;
                    _scv.SetMixValue(0f, 0.25f);
                    _DoCallBack();
                }
                else
                {
                    // Time left over after reaching a point carries into the next segment through
                    // the recursive call, so one long frame can pass several points.
                    _nowPos = _destList[_index];
                    _index += 1;
                    // Turns toward the new segment unless its two points nearly coincide.
                    if((_destList[_index] - _destList[_index - 1]).sqrMagnitude > 0.001f) _scv.dir = _destList[_index] - _destList[_index - 1];
                    _MoveList(deltaTime - t);
                }
            }
            else
            {
                _nowPos = Vector3.Lerp(_nowPos, _destList[_index], deltaTime / t);
                _scv.pos = _nowPos;
            }
        }

        /// <summary>
        /// 删除所有引用 并且归还管理器
        /// </summary>
        public void Del()
        {
            _scv = null;
            _callback = null;
            _destList = null;

            // The flag goes back to SCVMgr's pool and needs SetInfo again before use.
            SCVMgr.Instance.RecycleMoveFlag(this);
        }
    }
}
