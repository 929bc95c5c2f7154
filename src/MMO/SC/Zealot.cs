/*
 * Builds one character from separately loaded parts (avatar, base bone, hair, three weapons, wing
 * and mount) and drives its animation, movement and riding. ReadyToWork starts eleven loads
 * through avatar and animation flags. Each _OK call counts one of them, and _Done runs _Combine
 * once the count reaches _num while _loading is set. _Combine first detaches the previous build
 * with _Knock. It then picks the base-bone model, with avatar and hair meshes merged into it, or
 * else the avatar model, hangs wing and weapons on named bones and seats the rider on the mount's
 * back bone through Ride. Update advances rider animation, mount animation and movement.
 */
namespace MMO.SC
{
    using Flag;
    using System;
    using Zero.TelnoLio.Base;
    using UnityEngine;
    using Zero.TelnoLio.Game;
    using System.Collections.Generic;
    using Zero.TelnoLio.Manager;
    using Zero.TelnoLio.Resource;
    using Object = UnityEngine.Object;

    public class Zealot : SCV
    {
        #region Fields
        /// <summary>
        /// True while the rider model is meant to sit on the mount's back bone; _Combine re-applies
        /// this state after a rebuild that finds a model.
        /// </summary>
        private bool _inRide = false;
        /// <summary>
        /// Back bone of the current mount, found in _Combine and cleared by _Knock, so Ride never
        /// reparents onto a mount from an earlier build.
        /// </summary>
        private Transform _backTr;
        private GameObject _baseBoneGo;
        /// <summary>
        /// Mesh created by CombineSkinMesh, kept so the next combine can destroy it.
        /// </summary>
        private Mesh _combinedMesh;
        /// <summary>
        /// The rider's root model: the base-bone model when one loaded, otherwise the avatar model.
        /// </summary>
        private GameObject _model;
        private GameObject _weaponGo1;
        private GameObject _weaponGo2;
        private GameObject _weaponGo3;
        private GameObject _wingGo;
        private GameObject _rideGo;
        private AvatarFlag _baseBone;
        private AvatarFlag _avatar;
        private AvatarFlag _weapon1;
        private AvatarFlag _weapon2;
        private AvatarFlag _weapon3;
        private AvatarFlag _wing;
        private AvatarFlag _ride;
        private AnimFlag _anim;
        private AnimFlag _wingAnim;
        private AnimFlag _rideAnim;
        private AvatarFlag _hair;
        private MoveFlag _move;
        /// <summary>
        /// Set only after ReadyToWork has started every load, so completions counted during it
        /// cannot trigger _Combine early.
        /// </summary>
        private bool _loading;
        /// <summary>
        /// Number of _OK calls expected per build, one for each load that ReadyToWork starts.
        /// </summary>
        private int _num;
        /// <summary>
        /// _OK calls since the last ReadyToWork reset.
        /// </summary>
        private int _count;
        /// <summary>
        /// Animation hash the rider plays while seated on the mount.
        /// </summary>
        private int _rideID;
        #endregion
        #region SetInfo
        public Zealot() : base() { }

        //define members
        public override SCV SetInfo()
        {
            // Every flag is created here, so SetInfo must run before any other member of this
            // class is used.
            _avatar = SCVMgr.Instance.GenAvatarFlag(this, this);
            _weapon1 = SCVMgr.Instance.GenAvatarFlag(this, this);
            _weapon2 = SCVMgr.Instance.GenAvatarFlag(this, this);
            _weapon3 = SCVMgr.Instance.GenAvatarFlag(this, this);
            _wing =SCVMgr.Instance.GenAvatarFlag(this, this);
            _anim = SCVMgr.Instance.GenAnimFlag(this, this);
            _wingAnim = SCVMgr.Instance.GenAnimFlag(this, this);
            _ride = SCVMgr.Instance.GenAvatarFlag(this, this);
            _rideAnim = SCVMgr.Instance.GenAnimFlag(this, this);
            _rideAnim.updateState = false;
            _hair = SCVMgr.Instance.GenAvatarFlag(this, this);
            _baseBone = SCVMgr.Instance.GenAvatarFlag(this, this);
            _move = SCVMgr.Instance.GenMoveFlag(this);
            _inRide = false;
            // Eleven matches the eleven ReadyToWork calls: three weapons, wing, mount, avatar,
            // three animation flags, hair and base bone.
            _num = 11;
            // Until SetRideID changes it, the seated animation is the default ride state.
            _rideID = StateFlagUtil.RideID;
            return base.SetInfo();
        }
        #endregion
        #region Position
        public void SetMoveSpeed(float speed)
        {
            _move.ChangeSpeed(speed);
        }
        #endregion
        #region Anim
        public bool canPlayHit { get { return _anim.canPlayHit; } }
        public bool canChangeState { get { return _anim.canChangeState; } }
        public void PlayAnim(int newHash, float rate = 0, float speed = -1)
        {
            _anim.PlayAnim(newHash, rate, speed);
        }
        public void SetAnim(int newHash)
        {
            _anim.SetAnim(newHash);
        }
        public void QuitAnim(int hash)
        {
            _anim.QuitAnim(hash);
        }
        #endregion

        #region Move
        public void Shift(Vector3 dest, float time, Action callback)
        {
            _move.Shift(dest, time, callback);
        }
        public void MoveTo(Vector3 dest, Action callback)
        {
            _move.MoveTo(dest, callback);
        }
        public void MoveList(Vector3[] dest, Action callback)
        {
            _move.MoveList(dest, callback);
        }
        public void ForceStop()
        {
            _move.ForceStop();
        }
        public void Stop()
        {
            _move.Stop();
        }
        public bool moving { get { return _move.moving; } }


        #endregion

        public void SetMixValue(float value, float time)
        {
            // Rider and mount animations get the same mix; the wing animation is left as is.
            _anim.SetMixValue(value, time);
            _rideAnim.SetMixValue(value, time);
        }

        #region Ride
        public bool inRide { get { return _inRide; } }
        #endregion

        #region Shader
        public void SetShaderRenderQueue(int rq)
        {
            // Only the base bone, avatar, wing and first weapon receive the queue; the other
            // weapons, hair and mount keep theirs.
            if (_baseBone != null)
            {
                _baseBone.SetShaderRenderQueue(rq);
            }
            _avatar.SetShaderRenderQueue(rq);
            _wing.SetShaderRenderQueue(rq);
            _weapon1.SetShaderRenderQueue(rq);
        }
        public void SetShader(int shader, bool shared = true)
        {
            _avatar.SetShader(shader, shared);
        }
        public void SetRideShader(int shader, bool shared = true)
        {
            _ride.SetShader(shader, shared);
        }
        public void SetWingShader(int shader, bool shared = true)
        {
            _wing.SetShader(shader, shared);
        }
        public void SetColor(string name, Color value)
        {
            _avatar.SetColor(name, value);
        }
        public void SetFloat(string name, float value)
        {
            _avatar.SetFloat(name, value);
        }
        public void SetBurn(int shader, float time, float delay)
        {
            _avatar.SetBurn(shader, time, delay);
        }
        #endregion
        #region MonoEvent
        public void SetRideID(int id)
        {
            // The same id does nothing, so no animation restarts.
            if (_rideID == id)
            {
                return;
            }
            _rideID = id;
            // When not seated the id is only stored, and a later Ride(true) plays it.
            if (_inRide)
            {
                _rideAnim.PlayAnim(StateFlagUtil.StandID, 0, 1);
                _anim.PlayAnim(_rideID, 0, 1);
            }
        }
        public void CheckRide() {
            // Logs the ride flag, mount object and rider model, all at error level.
            ZLogger.Error("inRide:{0}", _inRide);
            ZLogger.Error("rideGo:{0}", _rideGo);
            ZLogger.Error("model:{0}", _model);
        }
        /// <summary>
        /// Returns early when the state is unchanged, so a caller that must re-apply the current
        /// state flips _inRide first (see _Combine). With no mount, or no back bone on it, only
        /// the flag changes.
        /// </summary>
        public void Ride(bool value)
        {
            if (_inRide == value)
                return;
            _inRide = value;
            if (_backTr != null)
            {
                if (_inRide)
                {
                    _rideGo.SetActive(true);
                    _rideAnim.RefreshMix();
                    // Rider height becomes 60% of the standing height plus how far the back bone
                    // sits above the root; e.g. _s_height 2 and a back bone 1.5 above the root
                    // give 1.2 + 1.5 = 2.7.
                    height = _s_height * 0.6f + _backTr.position.y - gameObject.transform.position.y;
                    // With worldPositionStays false the model keeps its zeroed local pose, so it
                    // lands at the back bone's origin.
                    _model.transform.SetParent(_backTr,false);
                    // The mount stands while the rider plays the seated animation.
                    _rideAnim.PlayAnim(StateFlagUtil.StandID, 0, 1);
                    _anim.PlayAnim(_rideID, 0, 1);
                }
                else
                {
                    // The hidden mount stays parented; _Knock reactivates it before dropping the
                    // reference.
                    _rideGo.SetActive(false);
                    _model.transform.SetParent(gameObject.transform,false);
                    _anim.PlayAnim(StateFlagUtil.StandID, 0, 1);
                    // Height returns to the stored standing value.
                    height = _s_height;
                }
            }
        }
        #endregion
        #region FromPool
        /// <summary>
        /// Undoes the previous build's attachments before a rebuild or disposal: the first weapon
        /// goes to the shared cache pool, the other parts return under this unit's root, and every
        /// reference is cleared so the next _Combine starts empty.
        /// </summary>
        void _Knock() {
            // Cleared first so Ride cannot reparent onto a mount from the old build.
            _backTr = null;
            if (_weaponGo1 != null)
            {
                _weaponGo1.transform.SetParent(DuckLoadMgr.Instance.cachePool);
                _weaponGo1 = null;
            }
            if (_weaponGo2 != null)
            {
                _weaponGo2.transform.SetParent(gameObject.transform,false);
                _weaponGo2 = null;
            }
            if (_weaponGo3 != null)
            {
                _weaponGo3.transform.SetParent(gameObject.transform, false);
                _weaponGo3 = null;
            }
            if (_wingGo != null)
            {
                _wingGo.transform.SetParent(gameObject.transform,false);
                _wingGo = null;
            }
            // While seated the rider model hangs on the mount, so it is moved back under the root
            // before the mount is let go.
            if (_inRide)
            {
                if (_model != null)
                {
                    _model.transform.SetParent(gameObject.transform,false);
                    _model = null;
                }
                if (_rideGo != null)
                    _rideGo = null;
            }
            else
            {
                // A mount hidden by Ride(false) is reactivated before its reference is dropped.
                if (_rideGo != null)
                {
                    _rideGo.SetActive(true);
                    _rideGo = null;
                }
                if (_model != null)
                    _model = null;
            }
        }
        /// <summary>
        /// The vertical part is zeroed, so the unit only turns around the up axis; e.g. (1, 0.5, 0)
        /// is passed on as (1, 0, 0).
        /// </summary>
        public override Vector3 dir { get { return base.dir; } set { value.y = 0; base.dir = value; } }
        protected override void _OK()
        {
            // Each call counts one finished part.
            _count++;
            _Done();
        }
        protected override void _Done()
        {
            // If every part finishes before _loading is set, the _Done call at the end of
            // ReadyToWork performs the combine instead.
            if (!_loading) return;
            // Exact equality means calls past the eleventh do not combine again until ReadyToWork
            // resets the count.
            if (_count == _num) _Combine();
        }
        protected override void _Dispose()
        {
            // Attachments are detached before the flags that own them are disposed.
            _Knock();
            _rideAnim.Dispose();
            _wingAnim.Dispose();
            _anim.Dispose();
            _weapon1.Dispose();
            _weapon2.Dispose();
            _weapon3.Dispose();
            _wing.Dispose();
            _ride.Dispose();
            _avatar.Dispose();
            _hair.Dispose();
            _baseBone.Dispose();
            base._Dispose();
        }
        protected override void _Combine()
        {
            // Old attachments are detached before any part is rebuilt.
            _Knock();
            // Animation flags are knocked with their source model loads before the avatar flags
            // themselves are knocked.
            _anim.Knock(_avatar.modelLoad);
            _wingAnim.Knock(_wing.modelLoad);
            _rideAnim.Knock(_ride.modelLoad);
            _weapon1.Knock();
            _weapon2.Knock();
            _weapon3.Knock();
            _wing.Knock();
            _ride.Knock();
            _avatar.Knock();
            _hair.Knock();
            _baseBone.Knock();
            // Each part's model is read right after its Combine; a part whose model is null is
            // skipped below.
            _weapon1.Combine();_weaponGo1 = _weapon1.model;
            _weapon2.Combine();_weaponGo2 = _weapon2.model;
            _weapon3.Combine();_weaponGo3 = _weapon3.model;
            _wing.Combine();_wingGo = _wing.model;
            _ride.Combine();_rideGo = _ride.model;
            _hair.Combine();
            _avatar.Combine();
            _baseBone.Combine(); _baseBoneGo = _baseBone.model;
            Animator animator = null;
            // A base-bone model takes priority: avatar and hair meshes are merged onto its body
            // renderer and its animator drives the rider.
            if (_baseBoneGo != null)
            {
                InitCombineSkinMeshData();
                _model = _baseBoneGo;
                animator = _baseBone.anim;
            }
            else {
                _model = _avatar.model;
                animator = _avatar.anim;
            }
            if (_model != null)
            {
                // The local transform is reset so the model sits exactly at the unit's root.
                _model.transform.SetParent(gameObject.transform);
                _model.transform.localPosition = Vector3.zero;
                _model.transform.localRotation = Quaternion.identity;
                _model.transform.localScale = Vector3.one;
                _avatar.CalcSize();
                // Standing height and radius are measured only while still zero, so later rebuilds
                // reuse the first measurement; e.g. a first avatar 1.8 high keeps height 1.8 even
                // after a taller one loads.
                if (_s_height == 0)
                    _s_height = _avatar.height;
                height = _s_height;
                if (_s_radius == 0)
                    _s_radius = _avatar.radius;
                radius = _s_radius;

                _anim.Combine(_avatar.modelLoad, animator);
                Transform tr;
                if (_wingGo != null)
                {
                    // Each mount point is looked up by its main name, then by the alternate one.
                    // If neither exists, the error is logged and that part stays unattached.
                    tr = _model.transform.FindTr(SCDefine.back);
                    if (tr == null)
                    {
                        tr = _model.transform.FindTr(SCDefine.back_2);
                    }
                    if (tr != null)
                    {
                        _wingGo.transform.SetParent(tr);
                        _wingGo.transform.localScale = Vector3.one;
                        _wingGo.transform.localPosition = Vector3.zero;
                        _wingGo.transform.localRotation = Quaternion.identity;
                        _wingAnim.Combine(_wing.modelLoad, _wing.anim);
                    }
                    else
                    {
                        ZLogger.Error("找不到挂载点" + _model.name + " " + SCDefine.back);
                    }
                }
                if (_weaponGo1 != null)
                {
                    tr = _model.transform.FindTr(SCDefine.oneWeapon);
                    if (tr == null) {
                        tr = _model.transform.FindTr(SCDefine.oneWeapon_2);
                    }
                    if (tr != null)
                    {
                        _weaponGo1.transform.SetParent(tr);
                        _weaponGo1.transform.localScale = Vector3.one;
                        _weaponGo1.transform.localPosition = Vector3.zero;
                        _weaponGo1.transform.localRotation = Quaternion.identity;
                    }
                    else
                    {
                        ZLogger.Error("找不到挂载点" + _model.name + " " + SCDefine.oneWeapon);
                    }
                }
                if (_weaponGo2 != null)
                {
                    tr = _model.transform.FindTr(SCDefine.twoWeapon);
                    if (tr == null)
                    {
                        tr = _model.transform.FindTr(SCDefine.twoWeapon_2);
                    }
                    if (tr != null)
                    {
                        _weaponGo2.transform.SetParent(tr);
                        _weaponGo2.transform.localScale = Vector3.one;
                        _weaponGo2.transform.localPosition = Vector3.zero;
                        _weaponGo2.transform.localRotation = Quaternion.identity;
                    }
                    else
                    {
                        ZLogger.Error("找不到挂载点" + _model.name + " " + SCDefine.twoWeapon);
                    }
                }
                if (_weaponGo3 != null)
                {
                    tr = _model.transform.FindTr(SCDefine.threeWeapon);
                    if (tr == null)
                    {
                        tr = _model.transform.FindTr(SCDefine.threeWeapon_2);
                    }
                    if (tr != null)
                    {
                        _weaponGo3.transform.SetParent(tr);
                        _weaponGo3.transform.localScale = Vector3.one;
                        _weaponGo3.transform.localPosition = Vector3.zero;
                        _weaponGo3.transform.localRotation = Quaternion.identity;
                    }
                    else
                    {
                        ZLogger.Error("找不到挂载点" + _model.name + " " + SCDefine.threeWeapon);
                    }
                }
                if (_rideGo != null)
                {
                    // The mount goes under the unit's root; the rider is later parented to the
                    // mount's back bone.
                    _rideGo.transform.SetParent(gameObject.transform);
                    _rideGo.transform.localScale = Vector3.one;
                    _rideGo.transform.localPosition = Vector3.zero;
                    _rideGo.transform.localRotation = Quaternion.identity;

                    _rideAnim.Combine(_ride.modelLoad, _ride.anim);
                    _backTr = _rideGo.transform.FindTr(SCDefine.rideBack);
                    if (_backTr == null)
                    {
                        _backTr = _rideGo.transform.FindTr(SCDefine.rideBack_2);
                    }
                    if (_backTr != null)
                    {
                        // Ride returns early on an unchanged flag, so the flag is flipped and Ride
                        // gets the old value; e.g. seated before the rebuild: the flag becomes
                        // false, then Ride(true) re-seats on the new mount.
                        _inRide = !_inRide;
                        Ride(!_inRide);
                    }
                    else
                    {
                        ZLogger.Error("找不到挂载点" + _rideGo.name + " " + SCDefine.rideBack);
                    }
                }
                else
                {
                    // With no mount, _backTr stays null after _Knock, so this only restores the
                    // flag.
                    _inRide = !_inRide;
                    Ride(!_inRide);
                }
            }
            else
            {
                // With no model, Crash is called with a message and nothing is attached.
                Crash("模型不存在");
            }
            // Runs whether or not a model was found.
            base._Combine();
        }
        #endregion
        #region Delete
        public override void Del()
        {
            // Detaches attachments, then deletes and nulls every flag, including the move flag, so
            // calling this class's other members afterwards needs a fresh SetInfo.
            _Knock();
            _rideAnim.Del(); _rideAnim = null;
            _wingAnim.Del(); _wingAnim = null;
            _anim.Del(); _anim = null;
            _weapon1.Del(); _weapon1 = null;
            _weapon2.Del(); _weapon2 = null;
            _weapon3.Del(); _weapon3 = null;
            _wing.Del(); _wing = null;
            _ride.Del(); _ride = null;
            _hair.Del(); _hair = null;
            _avatar.Del(); _avatar = null;
            _move.Del(); _move = null;
            _baseBone.Del(); _baseBone = null;
            base.Del();
        }
        #endregion
        #region Load
        public override void ReadyToWork(OB ob)
        {
            // Counters are reset before any load starts, so _Done cannot combine with counts from
            // the previous build.
            _loading = false;
            _count = 0;
            // Each of these eleven calls is expected to lead to one _OK call.
            _weapon1.ReadyToWork(ob.oneWeaponPath, ob.oneWeaponMatPath);
            _weapon2.ReadyToWork(ob.twoWeaponPath, ob.twoWeaponMatPath);
            _weapon3.ReadyToWork(ob.threeWeaponPath, ob.threeWeaponMatPath);
            
            _wing.ReadyToWork(ob.wingPath, ob.wingMatPath);
            _ride.ReadyToWork(ob.ridePath, ob.rideMatPath);
            _avatar.ReadyToWork(ob.modelPath, ob.matPath);
            _anim.ReadyToWork(ob.animPath);
            _wingAnim.ReadyToWork(ob.wingAnimPath);
            _rideAnim.ReadyToWork(ob.rideAnimPath);
            _hair.ReadyToWork(ob.hairPath, ob.hairMatPath);
            _baseBone.ReadyToWork(ob.modelBaseBonePath, ob.modelBaseBoneMatPath);
            // Last: the base class recycles the OB.
            base.ReadyToWork(ob);
            // Set only after every load is issued; the following _Done covers parts that already
            // finished.
            _loading = true;
            _Done();
        }
        #endregion
        #region frame
        public override void Update(float deltaTime)
        {
            // The wing animation is not advanced here.
            _anim.Update(deltaTime);
            _rideAnim.Update(deltaTime);
            _move.Update(deltaTime);
            base.Update(deltaTime);
        }
        public override byte GetSCVType() { return SCDefine.ZealotType; }
        #endregion

        #region 合Mesh相关
        /// <summary>
        /// Merges the avatar and hair skinned meshes onto the base-bone model's body renderer.
        /// Bones from each source are remapped by name to transforms under the base bone, and the
        /// source models are hidden so only the merged mesh draws.
        /// </summary>
        private void InitCombineSkinMeshData() {
            SkinnedMeshRenderer targetSkinningMesh;
            List<CombineInstance> combineInstances = new List<CombineInstance>();
            List<Material> materials = new List<Material>();
            List<Transform> bones = new List<Transform>();
            Transform[] baseBones = _baseBoneGo.GetComponentsInChildren<Transform>();
            // The base-bone model must contain a child named DuckDefine.BodyName that carries a
            // SkinnedMeshRenderer.
            GameObject bodyGO = _baseBoneGo.transform.FindTr(DuckDefine.BodyName).gameObject;
            targetSkinningMesh = bodyGO.GetComponent<SkinnedMeshRenderer>();
            SkinnedMeshRenderer smr;
            if (_avatar.model != null)
            {
                smr = _avatar.model.GetComponentInChildren<SkinnedMeshRenderer>(true);
                // Each source bone is matched by name against every transform under the base bone,
                // and each match is added, so the list follows the source's bone order.
                foreach (Transform bone in smr.bones)
                {
                    foreach (Transform tr in baseBones)
                    {
                        if (tr.name == bone.name)
                        {
                            bones.Add(tr);
                        }
                    }
                }
                CombineInstance ci = new CombineInstance();
                ci.mesh = smr.sharedMesh;
                combineInstances.Add(ci);
                // Materials are appended in part order, avatar then hair, matching the order of
                // the submeshes the combine produces.
                materials.AddRange(smr.materials);
                _avatar.model.SetActive(false);
            }

            if (_hair.model != null)
            {
                smr = _hair.model.GetComponentInChildren<SkinnedMeshRenderer>(true);
                if (smr != null)
                {
                    foreach (Transform bone in smr.bones)
                    {
                        foreach (Transform tr in baseBones)
                        {
                            if (tr.name == bone.name)
                            {
                                bones.Add(tr);
                            }
                        }
                    }
                    CombineInstance ci = new CombineInstance();
                    ci.mesh = smr.sharedMesh;
                    combineInstances.Add(ci);
                    materials.AddRange(smr.materials);
                }
                // Hair is hidden even when it has no skinned renderer.
                _hair.model.SetActive(false);
            }
            CombineSkinMesh(targetSkinningMesh, combineInstances, materials, bones);
        }
        /// <summary>
        /// Replaces the target renderer's mesh, materials and bones with a newly combined mesh.
        /// </summary>
        private void CombineSkinMesh(SkinnedMeshRenderer targetSmr, List<CombineInstance> combineInstances, List<Material> materials, List<Transform> bones) {
            // The mesh of this unit's previous combine is no longer drawn by anything.
            if (_combinedMesh != null) Object.Destroy(_combinedMesh);
            targetSmr.sharedMesh = _combinedMesh = new Mesh();
            // mergeSubMeshes false keeps one submesh per part so each gets its own materials;
            // useMatrices false ignores the instance transforms, which are left unset here.
            targetSmr.sharedMesh.CombineMeshes(combineInstances.ToArray(), false, false);
            targetSmr.materials = materials.ToArray();
            targetSmr.bones = bones.ToArray();
        }
        #endregion
    }
}
