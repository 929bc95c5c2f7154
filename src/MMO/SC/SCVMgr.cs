using System.Collections.Generic;
using UnityEngine;

using MMO.SC.Flag;
using Zero.TelnoLio.Game;

namespace MMO.SC
{
    /// <summary>
    /// Creates and pools the scene units by type, and the OBs and flags they use. Every live unit
    /// and every running JumpFlag is updated once a frame from DuckModule.
    /// </summary>
    public class SCVMgr
    {
        private static SCVMgr _instance;

        private Transform _scvPool;
        private Stack<SCV>[] _scvs;
        private List<SCV> _live = new List<SCV>();
        private List<JumpFlag> _jumps = new List<JumpFlag>();
        private Stack<OB> _obs = new Stack<OB>();
        private Stack<AvatarFlag> _avatars = new Stack<AvatarFlag>();
        private Stack<AnimFlag> _anims = new Stack<AnimFlag>();
        private Stack<MoveFlag> _moves = new Stack<MoveFlag>();
        private Stack<JumpFlag> _jumpPool = new Stack<JumpFlag>();

        public static SCVMgr Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Needs DuckLoadMgr, which gives the units their objects.
        /// </summary>
        public static void Init()
        {
            _instance = new SCVMgr();
            GameObject root = new GameObject("_SCV_");
            Object.DontDestroyOnLoad(root);
            _instance._scvPool = root.transform;
            _instance._scvs = new Stack<SCV>[SCDefine.SCVNum];
            for (int i = 0; i < SCDefine.SCVNum; i++)
                _instance._scvs[i] = new Stack<SCV>();
        }

        /// <summary>
        /// The root every unit hangs under.
        /// </summary>
        public Transform scvPool
        {
            get { return _scvPool; }
        }

        /// <summary>
        /// A unit of the given type (SCDefine.SCVType, ZealotType, LarvaType), pooled or new.
        /// </summary>
        public SCV GenSCV(byte type)
        {
            SCV scv;
            if (_scvs[type].Count > 0)
                scv = _scvs[type].Pop();
            else if (type == SCDefine.ZealotType)
                scv = new Zealot();
            else if (type == SCDefine.LarvaType)
                scv = new Larva();
            else
                scv = new SCV();
            _live.Add(scv);
            return scv.SetInfo();
        }

        public void RecycleSCV(SCV scv)
        {
            _live.Remove(scv);
            _scvs[scv.GetSCVType()].Push(scv);
        }

        public OB GenOB()
        {
            return _obs.Count > 0 ? _obs.Pop() : new OB();
        }

        public void RecycleOB(OB ob)
        {
            ob.Reset();
            _obs.Push(ob);
        }

        public AvatarFlag GenAvatarFlag(ILen iLen, ILoad iLoad)
        {
            return (_avatars.Count > 0 ? _avatars.Pop() : new AvatarFlag()).SetInfo(iLen, iLoad);
        }

        public void RecycleAvatarFlag(AvatarFlag flag)
        {
            _avatars.Push(flag);
        }

        public AnimFlag GenAnimFlag(ILen iLen, ILoad iLoad)
        {
            return (_anims.Count > 0 ? _anims.Pop() : new AnimFlag()).SetInfo(iLen, iLoad);
        }

        public void RecycleAnimFlag(AnimFlag flag)
        {
            _anims.Push(flag);
        }

        public MoveFlag GenMoveFlag(Zealot scv)
        {
            return (_moves.Count > 0 ? _moves.Pop() : new MoveFlag()).SetInfo(scv);
        }

        public void RecycleMoveFlag(MoveFlag flag)
        {
            _moves.Push(flag);
        }

        /// <summary>
        /// A jump for any unit; it is updated here until its Del.
        /// </summary>
        public JumpFlag GenJumpFlag(SCV scv)
        {
            JumpFlag flag = (_jumpPool.Count > 0 ? _jumpPool.Pop() : new JumpFlag()).SetInfo(scv);
            _jumps.Add(flag);
            return flag;
        }

        public void RecycleJumpFlag(JumpFlag flag)
        {
            _jumps.Remove(flag);
            _jumpPool.Push(flag);
        }

        public void Update(float deltaTime)
        {
            // Backwards, and re-checked, because a callback may delete units or jumps.
            for (int i = _jumps.Count - 1; i >= 0; i--)
                if (i < _jumps.Count) _jumps[i].Update(deltaTime);
            for (int i = _live.Count - 1; i >= 0; i--)
                if (i < _live.Count) _live[i].Update(deltaTime);
        }

        /// <summary>
        /// Deletes the live units; runs before DuckLoadMgr.Destroy, which takes their objects.
        /// </summary>
        public void Destroy()
        {
            for (int i = _jumps.Count - 1; i >= 0; i--)
                _jumps[i].Del();
            for (int i = _live.Count - 1; i >= 0; i--)
                _live[i].Del();
            if (_scvPool != null)
                Object.Destroy(_scvPool.gameObject);
        }
    }
}
