/*
 * Moves an SCV through a two-phase jump, driven by outside Update calls. The rise uses a start
 * speed and an acceleration for a set time. The fall starts from the height reached and uses a
 * second acceleration. Throughout, the ground point can drift toward a target Transform. When the
 * fall ends the callback runs once and the jump stops.
 */
using UnityEngine;

namespace MMO.SC.Flag
{
    /// <summary>
    /// 提供一个跳跃的方法
    /// 需要由管理器管理生成和回收
    /// </summary>
    public class JumpFlag
    {
        private SCV _scv;

        // 当前高度
        private Vector3 _pos;
        private float _height;

        // 上升的速度 加速度
        private float _v1;
        private float _a1;
        private float _t1;

        // 下降的加速度
        private float _a2;
        private float _t2;

        // 目标
        private bool _jump = false;
        private Transform _tr;
        private float _t;

        // 跳完以后的回调
        private System.Action _callback;
        private float _timer = 0f;

        public JumpFlag() { }
        public JumpFlag SetInfo(SCV scv)
        {
            _scv = scv;
            return this;
        }

        public void StartToJump(float speed, float up_a, float time, float down_a, Transform tr, System.Action callback)
        {
            _jump = true;

            // 计算上升信息
            _v1 = speed;
            _a1 = up_a;
            _t1 = time;
            _tr = tr;
            // The peak is h = v*t + a*t²/2. With speed 4, up_a -2 and time 1, h = 3, and with
            // down_a 6 the fall time sqrt(2h/down_a) is 1.
            _height = _v1 * _t1 + 0.5f * _a1 * _t1 * _t1;

            // 计算下降信息
            _a2 = down_a;
            _t2 = Mathf.Sqrt(2f * _height / _a2);
            // _height is reused: it is 0 during the rise and becomes the peak as the base of the
            // fall.
            _height = 0f;

            // 开始位置
            _pos = _scv.pos;
            _t = _t1 + _t2;
            _timer = 0f;

            _callback = callback;
        }

        public void Update(float deltaTime)
        {
            if (_jump)
            {
                _timer += deltaTime;
                if (_timer < _t1)
                {
                    if (_tr != null)
                    {
                        // Each frame the ground point closes the gap to the target by deltaTime
                        // over the remaining total time, so it reaches the target about when the
                        // jump ends.
                        _pos = Vector3.Lerp(_pos, _tr.position, deltaTime / _t);
                        _t -= deltaTime;
                    }
                    _scv.pos = _pos + (_height + _v1 * _timer + 0.5f * _a1 * _timer * _timer) * Vector3.up;
                }
                else
                {
                    if (_tr != null)
                    {
                        if(_height == 0f)
                        {
                            _pos = Vector3.Lerp(_pos, _tr.position, deltaTime / _t);
                            _t -= deltaTime;
                        }
                        else
                        {
                            // At the end of the fall the ground point snaps onto the target.
                            _pos = _tr.position;
                        }
                    }
                    _scv.pos = _pos + (_height + _v1 * _t1 + 0.5f * _a1 * _t1 * _t1) * Vector3.up;

                    // At the end of the rise the fall is started by reusing the rise fields: base
                    // height becomes the peak, speed 0, acceleration -down_a and duration _t2.
                    // Time past the end of the rise is replayed by the recursive call. At the
                    // fall's end the height term is h - down_a*t2²/2 = 0, so the unit lands on the
                    // ground point.
                    if(_t2 > 0f)
                    {
                        _height = _v1 * _t1 + 0.5f * _a1 * _t1 * _t1;

                        float deltatime = _timer - _t1;

                        _v1 = 0f;
                        _a1 = -_a2;
                        _t1 = _t2;
                        _timer = 0f;
                        _t2 = 0f;

                        Update(deltatime);
                    }
                    else
                    {
                        _jump = false;

                        // The callback is cleared before it is called, so it can start a new jump
                        // with a new callback.
                        System.Action callback = _callback;
                        _callback = null;
                        if (callback != null) callback();
                    }
                }
            }
        }

        public void Del()
        {
            _jump = false;
            _scv = null;
            _callback = null;

            SCVMgr.Instance.RecycleJumpFlag(this);
        }
    }
}
