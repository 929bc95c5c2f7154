/*
 * Base scene unit that owns a pooled empty GameObject. It keeps position, facing, scale,
 * visibility, layer and size in fields mirrored onto that transform, plus a head object made on
 * first use and an optional capsule collider. Instances come from SCVMgr's pool: SetInfo prepares
 * one, ReadyToWork takes the load description, and load results pass through OK to _Done to
 * _Combine. _Combine applies the layer, fires the callback and disposes the unit if a crash was
 * recorded. Subclasses override these virtual steps, and Del returns every pooled piece.
 */
using Zero.TelnoLio;
using Zero.TelnoLio.Game;
using UnityEngine;

using System;
using Logger = Zero.TelnoLio.Base.ZLogger;

using MMO.NickUI;
using Zero.TelnoLio.Model;

namespace MMO.SC
{
    /// <summary>
    /// 场景基础对象 基础类
    /// 不能直接使用new/Destroy 系统管理 严禁非法释放
    /// </summary>
    public class SCV : ILen, ILoad
    {
        private MMO.NickUI.NickMgr instance;// 单例
        private CapsuleCollider _collider; // 碰撞体 需要主动加载卸载
        private BaseNickPad _myPad;

        private Vector3 _pos;
        private Vector3 _dir;
        private float _angle;

        private GameObject _gameObject = null;
        private GameObject _headGo = null;

        /// <summary>
        /// _radius and _height are unscaled; the radius and height getters multiply them by _scale.
        /// </summary>
        private float _radius = 0f;
        /// <summary>
        /// Filled from ob in ReadyToWork for subclasses to use.
        /// </summary>
        protected float _s_radius = 0f; // 资源缓存的半径
        private float _height = 0f;
        protected float _s_height = 0f; // 资源缓存的高度

        /// <summary>
        /// When true, GetLen returns 0 regardless of distance.
        /// </summary>
        public bool forceLoad = false;
        private int _layer = 0;

        /// <summary>
        /// Either 1 or 0.1, multiplied into localScale, so a hidden unit shrinks to a tenth instead
        /// of being deactivated.
        /// </summary>
        private float _visible = 1f;//basic visible for alpha value at rendering sys
        private bool _vis = true;//logic visible for others module 
        private float _scale = 1f;

        private Action _callback = null;

        private bool _crash = false;
        private string _crashLog = "";

        /// <summary>
        /// 构造函数
        /// </summary>
        public SCV() { }

        /// <summary>
        /// 设置全部属性
        /// </summary>
        public virtual SCV SetInfo()
        {
            // Must be the first call on a pooled instance, because every setter below writes
            // through _gameObject.
            _gameObject = DuckLoadMgr.Instance.GetEmptyGo();
            _gameObject.transform.SetParent(SCVMgr.Instance.scvPool);

            _height = 2f;
            _radius = 1f;

            // Layer, pos, dir and scale go through their setters so the values reach the
            // transform.
            layer = 0;

            pos = Vector3.zero;
            dir = Vector3.back;
            _visible = 1f;
            _vis = true;
            scale = 1f;

            forceLoad = false;
            _crash = false;
            _collider = null;

            instance = MMO.NickUI.NickMgr.Instance;
            return this;
        }

        /// <summary>
        /// 绑定碰撞体 在需要加载碰撞信息的时候绑定 其他时间直接赋值数据 减少卡顿
        /// </summary>
        public void BindCollider(int uid)
        {
            // Created once on headGo from unscaled values. The center of -height/2 makes the
            // capsule reach from the head down to the unit's origin, and the parent transform
            // applies _scale.
            if (_collider == null)
            {
                _collider = headGo.AddComponent<CapsuleCollider>();
                _collider.radius = _radius;
                _collider.height = _height;
                _collider.center = -Vector3.up * _height / 2;
            }

            // Its name holds the uid string; a repeated call only renames the existing collider.
            _collider.name = uid.ToString();
        }

        /// <summary>
        /// 获取和指定物体的距离
        /// </summary>
        /// <returns>与某物体的距离</returns>
        public float GetLen(Transform tr)
        {
            if (!forceLoad)
                return Vector3.Distance(gameObject.transform.position, tr.position);
            else
                return 0f;
        }

        /// <summary>
        /// 资源加载回调 目前想着都是一次性加载
        /// </summary>
        public void OK()
        {
            _OK();
        }

        /// <summary>
        /// 加载崩溃
        /// </summary>
        /// <param name="log"></param>
        public void Crash(string log = "")
        {
            _crash = true;
            _crashLog = log;
        }

        /// <summary>
        /// 返回核心组件
        /// </summary>
        public GameObject gameObject
        {
            get{ return _gameObject; }
        }

        /// <summary>
        /// 返回高度测试组件
        /// </summary>
        public GameObject headGo
        {
            get
            {
                // Built on first use, so a head pad can follow it before any BindCollider.
                if (_headGo == null)
                {
                    _headGo = DuckLoadMgr.Instance.GetEmptyGo();
                    _headGo.transform.SetParent(_gameObject.transform);
                    // The head sits at the current unscaled height above the origin; the height
                    // setter moves it later.
                    _headGo.transform.localPosition = new Vector3(0f, _height, 0f);
                    _headGo.transform.localRotation = Quaternion.identity;
                    _headGo.transform.localScale = Vector3.one;
                }
                return _headGo;
            }
        }

        public BaseNickPad myPad
        {
            set {
                _myPad = value;
                if (_myPad != null)
                {
                    // A newly assigned pad takes the unit's current visibility.
                    _myPad.visible = visible;
                }
            }
        }

        /// <summary>
        /// 设置获取碰撞半径
        /// </summary>
        public float radius
        {
            get { return _radius * _scale; }
            set
            {
                _radius = value;
                // The collider gets the unscaled value because it sits under the scaled transform.
                if (_collider != null) _collider.radius = _radius;
            }
        }

        /// <summary>
        /// 设置获取测试高度
        /// </summary>
        public float height
        {
            get { return _height * _scale; }
            set
            {
                _height = value;
                // The head and collider move only if they already exist; a head made later reads
                // _height when it is built.
                if (_headGo != null)
                {
                    _headGo.transform.localPosition = new Vector3(0f, value, 0f);
                    if (_collider != null)
                    {
                        _collider.height = _height;
                        _collider.center = -Vector3.up * _height / 2;
                    }
                }
            }
        }

        /// <summary>
        /// 设置获取视觉层
        /// </summary>
        public int layer
        {
            get { return _layer; }
            set {
                _layer = value;
                _gameObject.transform.ApplyLayer(_layer);
            }
        }

        /// <summary>
        /// 设置获取3D坐标
        /// </summary>
        public Vector3 pos
        {
            get{ return _pos; }
            set
            {
                _pos = value;
                _gameObject.transform.position = _pos;
            }
        }

        /// <summary>
        /// 设置获取方向
        /// </summary>
        public virtual Vector3 dir
        {
            get { return _dir; }
            set
            {
                // A zero vector is ignored. The stored direction is the transform's normalized
                // forward and _angle its yaw: setting (0, 0, -5) gives dir (0, 0, -1) and angle
                // 180.
                if(value.magnitude > 0)
                {
                    _gameObject.transform.forward = value;
                    _dir = _gameObject.transform.forward;
                    _angle = _gameObject.transform.eulerAngles.y;
                }
            }
        }

        /// <summary>
        /// 设置获取角度
        /// </summary>
        public float angle
        {
            get{ return _angle; }
            set
            {
                _angle = value;
                // Sets yaw only, clearing pitch and roll, and then reads dir back from the
                // transform.
                _gameObject.transform.eulerAngles = new Vector3(0f, _angle, 0f);
                _dir = _gameObject.transform.forward;
            }
        }

        /// <summary>
        /// 设置是否可见
        /// </summary>
        public bool visible
        {
            get { return _vis; }
            set {
                _vis = value;
                // With scale 2, hiding gives localScale 0.2 and showing gives 2.
                _visible = _vis ? 1 : 0.1f;
                _gameObject.transform.localScale = Vector3.one * _visible * _scale;
                if (_myPad != null) _myPad.visible = visible;
            }
        }

        public float scale
        {
            get{ return _scale; }
            set
            {
                _scale = value;
                _gameObject.transform.localScale = Vector3.one * _visible * _scale;
            }
        }

        public string name
        {
            get{ return _gameObject.name; }
            set { _gameObject.name = value;}
        }

        private void DoCallBack()
        {
            if (_callback != null)
            {
                Action ac = _callback;
                _callback = null;
                ac.Invoke();
            }
        }

        /// <summary>
        /// 设置方向
        /// </summary>
        public void Rotate(Vector3 RotateDir)
        {
            // Atan2(x, z) is the yaw from +z toward +x, so (1, 0, 0) gives 90. Unlike dir and
            // angle, this does not update _dir or _angle.
            float angle = Mathf.Atan2(RotateDir.x, RotateDir.z) * Mathf.Rad2Deg;
            _gameObject.transform.localRotation = Quaternion.Euler(Vector3.up * angle);
        }

        /// <summary>
        /// 赋予数据 没有资源的时候直接设置成完成
        /// </summary>
        public virtual void ReadyToWork(OB ob)
        {
            // ob is given back to SCVMgr right after its values are read. The base class has
            // nothing to load, so it finishes at once through _Done.
            _callback = ob.callback;
            _s_height = ob.height;
            _s_radius = ob.radius;

            SCVMgr.Instance.RecycleOB(ob);
            _Done();
        }

        /// <summary>
        /// 显示资源的回调函数
        /// </summary>
        protected virtual void _OK()
        {
            _Done();
        }

        /// <summary>
        /// 设置完成标示
        /// </summary>
        protected virtual void _Done()
        {
            _Combine();
        }

        /// <summary>
        /// 组合操作
        /// </summary>
        protected virtual void _Combine()
        {
            // 构建视觉层
            _gameObject.transform.ApplyLayer(_layer);
            // The callback runs before the crash check, so it fires even when loading failed;
            // _Dispose then resets size and scale.
            DoCallBack();

            if (_crash)
            {
                Logger.Error("{0} crash : {1}", name, _crashLog);
                _crash = false;
                _Dispose();
            }
        } 

        // 析构函数
        protected virtual void _Dispose()
        {
            // These go through the setters so the head, collider and transform follow the reset.
            height = 2f;
            radius = 1f;
            scale = 1f;
            _callback = null;
        }

        /// <summary>
        /// 析构函数
        /// </summary>
        public void Dispose()
        {
            _Dispose();
        }

        /// <summary>
        /// 删除SCV
        /// </summary>
        public virtual void Del()
        {
            _callback = null;
            // The head pad goes with its unit, so a reused SCV never drives the old pad.
            if (_myPad != null) _myPad.Del();

            // The head and root objects go back to DuckLoadMgr's pool, and the collider, which was
            // added to the head, is destroyed before the unit returns to SCVMgr.
            if(_headGo != null)
            {
                DuckLoadMgr.Instance.RecycleEmptyGo(_headGo);
                _headGo = null;
            }
            if(_collider != null)
            {
                UnityEngine.Object.DestroyImmediate(_collider);
                _collider = null;
            }

            DuckLoadMgr.Instance.RecycleEmptyGo(_gameObject);
            _gameObject = null;

            SCVMgr.Instance.RecycleSCV(this);
        }

        /// <summary>
        /// 挂载锚点
        /// </summary>
        public Transform GetMount(string name)
        {
            return _gameObject.transform.FindTr(name);
        }

        /// <summary>
        /// 更新函数
        /// </summary>
        public virtual void Update(float deltaTime)
        {
            // The pad is updated each frame with the NickMgr instance cached in SetInfo.
            if(_myPad != null) _myPad.Update(deltaTime, instance.main, instance.ui);
        }

        /// <summary>
        /// 返回角色类型 用于管理类分类型获取
        /// </summary>
        public virtual byte GetSCVType()
        {
            // Subclasses override this so the manager can sort units by type.
            return (byte)SCVType.Cube;
        }
    }
}
