using UnityEngine;

using Zero.TelnoLio.Game;

namespace MMO.SC.Flag
{
    /// <summary>
    /// A unit's animation: loads its controller through the Duck loader, puts it on the
    /// Animator its AvatarFlag found, and keeps the wanted state and the idle/run blend so they
    /// survive a reload. Reports OK to its owner once per ReadyToWork.
    /// </summary>
    public class AnimFlag : ILoad
    {
        private ILoad _iLoad;
        private DuckResult _dr;
        private Animator _anim;

        // Set by ReadyToWork and cleared by the one report, so a load is reported only once.
        private bool _loading;
        private bool _ok;

        private bool _updateState;
        private int _hash;
        private float _rate;
        private float _speed;

        // Blend value SCDefine.SpeedStr, moved from _mixFrom to _mixTo over _mixTime.
        private float _mix;
        private float _mixFrom;
        private float _mixTo;
        private float _mixTime;
        private float _mixTimer;

        public AnimFlag() { }

        public AnimFlag SetInfo(ILen iLen, ILoad iLoad)
        {
            _iLoad = iLoad;
            _dr = DuckLoadMgr.Instance.GenDuckResult(iLen, this, 1, null);
            _updateState = true;
            _Reset();
            return this;
        }

        /// <summary>
        /// When set, a one-shot clip returns to StateFlagUtil.StandID at its end.
        /// </summary>
        public bool updateState
        {
            set { _updateState = value; }
        }

        /// <summary>
        /// A hit reaction may only interrupt standing.
        /// </summary>
        public bool canPlayHit
        {
            get { return _hash == StateFlagUtil.StandID || _hash == StateFlagUtil.CityStandID; }
        }

        /// <summary>
        /// False while a one-shot clip is still playing.
        /// </summary>
        public bool canChangeState
        {
            get
            {
                if (_anim == null) return true;
                AnimatorStateInfo info = _anim.GetCurrentAnimatorStateInfo(0);
                return info.loop || info.normalizedTime >= 1f;
            }
        }

        /// <summary>
        /// Plays hash from rate (normalized time); speed below 0 keeps the speed. Kept and
        /// played at Combine when there is no Animator yet.
        /// </summary>
        public void PlayAnim(int hash, float rate, float speed)
        {
            _hash = hash;
            _rate = rate;
            if (speed >= 0f) _speed = speed;
            _Apply();
        }

        /// <summary>
        /// Plays hash unless it is already the state.
        /// </summary>
        public void SetAnim(int hash)
        {
            if (_hash != hash) PlayAnim(hash, 0f, -1f);
        }

        /// <summary>
        /// Leaves hash for standing, if hash is the state.
        /// </summary>
        public void QuitAnim(int hash)
        {
            if (_hash == hash) PlayAnim(StateFlagUtil.StandID, 0f, -1f);
        }

        public void SetMixValue(float value, float time)
        {
            _mixFrom = _mix;
            _mixTo = value;
            _mixTime = time;
            _mixTimer = 0f;
            if (time <= 0f) _SetMix(value);
        }

        /// <summary>
        /// Puts the blend back on the Animator, which forgets it when its object is reactivated.
        /// </summary>
        public void RefreshMix()
        {
            _SetMix(_mix);
        }

        public void ReadyToWork(int animIndex)
        {
            _loading = false;
            _ok = false;
            _dr.ReadyToWork(animIndex);
            _loading = true;
            _Done();
        }

        public void OK()
        {
            _ok = true;
            _Done();
        }

        public void Crash(string log = "")
        {
            _iLoad.Crash(log);
        }

        /// <summary>
        /// Lets go of the Animator when the model or the controller is about to be replaced.
        /// </summary>
        public void Knock(bool modelLoad)
        {
            if (modelLoad || _dr.load) _anim = null;
        }

        /// <summary>
        /// Takes the loaded controller and the model's Animator, and plays the kept state.
        /// </summary>
        public void Combine(bool modelLoad, Animator anim)
        {
            _dr.Combine();
            // Nothing was replaced: the Animator plays on undisturbed.
            if (!modelLoad && !_dr.load && _anim == anim) return;
            _anim = anim;
            if (_anim == null) return;
            RuntimeAnimatorController controller = _dr.ob as RuntimeAnimatorController;
            if (controller != null) _anim.runtimeAnimatorController = controller;
            _Apply();
            _SetMix(_mix);
        }

        public void Update(float deltaTime)
        {
            if (_mixTimer < _mixTime)
            {
                _mixTimer += deltaTime;
                _SetMix(Mathf.Lerp(_mixFrom, _mixTo, _mixTimer / _mixTime));
            }
            if (_updateState && _anim != null && _hash != StateFlagUtil.StandID)
            {
                AnimatorStateInfo info = _anim.GetCurrentAnimatorStateInfo(0);
                if (!info.loop && info.normalizedTime >= 1f) PlayAnim(StateFlagUtil.StandID, 0f, -1f);
            }
        }

        public void Dispose()
        {
            _dr.Dispose();
            _anim = null;
            _Reset();
        }

        public void Del()
        {
            Dispose();
            _iLoad = null;
            _dr.Del();
            _dr = null;
            SCVMgr.Instance.RecycleAnimFlag(this);
        }

        private void _Reset()
        {
            _loading = _ok = false;
            _hash = StateFlagUtil.StandID;
            _rate = 0f;
            _speed = 1f;
            _mix = _mixFrom = _mixTo = 0f;
            _mixTime = _mixTimer = 0f;
        }

        private void _Apply()
        {
            if (_anim == null) return;
            _anim.speed = _speed;
            _anim.Play(_hash, 0, _rate);
        }

        private void _SetMix(float value)
        {
            _mix = value;
            if (_anim != null) _anim.SetFloat(SCDefine.SpeedStr, _mix);
        }

        private void _Done()
        {
            if (_loading && _ok)
            {
                _loading = false;
                _iLoad.OK();
            }
        }
    }
}
