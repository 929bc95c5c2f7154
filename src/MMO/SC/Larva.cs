/*
 * Loads a unit's model-and-material and its animation through two flags, then joins them once both
 * have reported done. ReadyToWork starts both loads, each completion arrives through _OK, and
 * _Done runs _Combine only when the count reaches two and ReadyToWork has finished. _Combine
 * parents the model, sizes the unit and binds the animation. Update drives the animation flag each
 * frame, and Dispose and Del tear the flags down.
 */
namespace MMO.SC
{
    using Flag;
    using UnityEngine;

    /// <summary>
    /// A unit of one model with its animation (type 2): the OB's model, material and
    /// animation ids.
    /// </summary>
    public class Larva : SCV
    {
        private AvatarFlag _avatar;
        private AnimFlag _anim;
        /// <summary>
        /// False while ReadyToWork is still starting the loads, so a load that finishes at once
        /// cannot trigger _Combine early.
        /// </summary>
        private bool _loading;
        private int _count;

        public Larva() : base() { }

        public override SCV SetInfo()
        {
            _avatar = SCVMgr.Instance.GenAvatarFlag(this, this);
            _anim = SCVMgr.Instance.GenAnimFlag(this, this);
            return base.SetInfo();
        }

        public override void ReadyToWork(OB ob)
        {
            // As in Zealot: nothing combines until both loads have started; the OB is read
            // before the base class recycles it.
            _loading = false;
            _count = 0;
            _avatar.ReadyToWork(ob.modelPath, ob.matPath);
            _anim.ReadyToWork(ob.animPath);
            base.ReadyToWork(ob);
            _loading = true;
            // Catches the case where both loads already completed during the calls above, while
            // _Done was held back by _loading.
            _Done();
        }

        protected override void _OK()
        {
            _count++;
            _Done();
        }

        protected override void _Done()
        {
            if (!_loading) return;
            if (_count == 2) _Combine();
        }

        protected override void _Combine()
        {
            _anim.Knock(_avatar.modelLoad);
            _avatar.Knock();
            _avatar.Combine();
            GameObject model = _avatar.model;
            if (model != null)
            {
                model.transform.SetParent(gameObject.transform);
                model.transform.localPosition = Vector3.zero;
                model.transform.localRotation = Quaternion.identity;
                model.transform.localScale = Vector3.one;
                _avatar.CalcSize();
                // Height and radius are measured from the first model combined; later units reuse
                // the stored values once they are non-zero.
                if (_s_height == 0)
                    _s_height = _avatar.height;
                height = _s_height;
                if (_s_radius == 0)
                    _s_radius = _avatar.radius;
                radius = _s_radius;
                _anim.Combine(_avatar.modelLoad, _avatar.anim);
            }
            else
            {
                Crash("模型不存在");
            }
            base._Combine();
        }

        protected override void _Dispose()
        {
            _anim.Dispose();
            _avatar.Dispose();
            base._Dispose();
        }

        public override void Del()
        {
            _anim.Del(); _anim = null;
            _avatar.Del(); _avatar = null;
            base.Del();
        }

        public override void Update(float deltaTime)
        {
            _anim.Update(deltaTime);
            base.Update(deltaTime);
        }

        public override byte GetSCVType() { return SCDefine.LarvaType; }
    }
}
