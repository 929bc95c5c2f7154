/*
 * Loads a model and a material through two DuckResult handles and builds them into one displayable
 * avatar. The expected order is SetInfo, then ReadyToWork, then one OK from each handle. The
 * second OK marks the flag done and passes OK on to the owning ILoad. After that, Combine picks
 * the material variant, attaches it and finds the renderer and animator. It also measures the
 * model's size once and caches it on an AvatarInfo component on the model. _Knock detaches and
 * returns the material and removes running burn or fade effects; Dispose resets the flag for reuse
 * and Del hands it back to SCVMgr's pool.
 */
using MMO.NickUI;

using Zero.TelnoLio;
using Zero.TelnoLio.Game;
using UnityEngine;

using Zero.TelnoLio.Utils;
using Logger = Zero.TelnoLio.Base.ZLogger;

namespace MMO.SC.Flag
{
    /// <summary>
    /// 场景中形象处理类
    /// 制作/销毁/跳转等其他特效 不在自身处理 
    /// 交给特效管理类处理
    /// </summary>
    public class AvatarFlag : ILoad
    {
        /// <summary>
        /// 加载功能接口
        /// </summary>
        private ILoad _iLoad;
        /// <summary>
        /// Both handles are created in SetInfo with this flag passed in, and _num expects one OK
        /// per handle.
        /// </summary>
        private DuckResult _modelDr;
        private DuckResult _matDr;

        /// <summary>
        /// 加载标示
        /// </summary>
        private bool _loading = false;
        /// <summary>
        /// Set in ReadyToWork when either handle reports load; Knock and Combine do nothing while
        /// it is false.
        /// </summary>
        private bool _load = false;

        /// <summary>
        /// 完成标示
        /// </summary>
        private bool _done = false;
        /// <summary>
        /// _count is the number of OK calls since ReadyToWork; when it reaches _num (2 after
        /// SetInfo), _Done finishes loading.
        /// </summary>
        private int _num;
        private int _count;

        /// <summary>
        /// 资源定义
        /// </summary>
        private GameObject _model = null;
        private Renderer _render = null;
        private Animator _anim = null;
        private Material _mat = null;
        /// <summary>
        /// 0 selects the base material; any other value is turned into a shader name with
        /// StrForCS.GetStr.
        /// </summary>
        private int _shader = 0;

        /// <summary>
        /// 判断碰撞的高度
        /// </summary>
        private float _height = 0f;

        /// <summary>
        /// 判断碰撞的半径
        /// </summary>
        private float _radius = 0f;

        /// <summary>
        /// 材质球加载方式 是否共享
        /// </summary>
        private bool _shared = true;

        /// <summary>
        /// 统一的构造函数
        /// </summary>
        public AvatarFlag() { }

        /// <summary>
        /// 设置资源信息
        /// </summary>
        public AvatarFlag SetInfo(ILen iLen, ILoad iLoad)
        {
            // Must run before any other member, since the handles and _iLoad used everywhere else
            // are set only here.
            _iLoad = iLoad;
            _modelDr = DuckLoadMgr.Instance.GenDuckResult(iLen, this, 1, null);
            _matDr = DuckLoadMgr.Instance.GenDuckResult(iLen, this, 1, null);
            _num = 2;

            // A recycled flag starts again with the base, shared material.
            _shader = 0;
            _shared = true;

            return this;
        }

        /// <summary>
        /// 是否成功加载
        /// </summary>
        public bool load
        {
            get { return _load;  }
        }

        /// <summary>
        /// 模型是否加载
        /// </summary>
        public bool modelLoad
        {
            get { return _modelDr.load;  }
        }

        /// <summary>
        /// 加载是否完毕
        /// </summary>
        public bool done
        {
            get { return _done; }
        }

        /// <summary>
        /// 游戏模型
        /// </summary>
        public GameObject model
        {
            get { return _model; }
        }

        /// <summary>
        /// 动作控制
        /// </summary>
        public Animator anim
        {
            get { return _anim; }
        }

        /// <summary>
        /// 皮肤材质球
        /// </summary>
        public Material mat
        {
            get { return _mat; }
        }

        /// <summary>
        /// 高度
        /// </summary>
        public float height
        {
            get { return _height; }
            set { _height = value; }
        }

        /// <summary>
        /// 半径
        /// </summary>
        public float radius
        {
            get { return _radius; }
            set { _radius = value; }
        }

        /// <summary>
        /// 设置材质球渲染队列
        /// </summary>
        /// <param name="rq"></param>
        public void SetShaderRenderQueue(int rq)
        {
            // Does nothing until Combine has found a renderer.
            if (_render)
            {
                for (int i = 0; i < _render.materials.Length; ++i)
                {
                    _render.materials[i].renderQueue = rq;
                }
            }
        }

        /// <summary>
        /// 设置材质球
        /// </summary>
        /// <param name="shader"></param>
        /// <param name="shared"></param>
        public void SetShader(int shader, bool shared = true)
        {
            // Returns early when neither the shader id nor the sharing mode changes.
            if (shader == _shader && _shared == shared)
            {
                return;
            }

            _shader = shader;
            _shared = shared;

            // Before loading is done, only the new choice is stored, and Combine later picks the
            // material from it. After that, the material is swapped at once.
            if (_done && _matDr.res_ob != null)
            {
                if (_render != null && _mat != null)
                {
                    // The old material is taken off the renderer and handed back to the material
                    // handle before a replacement is fetched.
                    _render.sharedMaterial = null;
                }
                if (_mat != null)
                {
                    _matDr.duckMat.RestoreMaterial(_mat);
                }

                if (_shader == 0)
                {
                    _mat = _matDr.duckMat.GetBaseMaterial(_shared);
                }
                else
                {
                    _mat = _matDr.duckMat.GetShaderMaterial(StrForCS.GetStr(_shader), _shared);
                }

                if (_render != null)
                {
                    _render.sharedMaterial = _mat;
                }
            }
        }

        /// <summary>
        /// 设置材质球属性
        /// </summary>
        public void SetFloat(string name, float value)
        {
            // Has no effect until a material has been picked in Combine or SetShader.
            if (_mat != null)
            {
                _mat.SetFloat(name, value);
            }
        }

        /// <summary>
        /// 设置材质球属性
        /// </summary>
        public void SetColor(string name, Color value)
        {
            if (_mat != null)
            {
                _mat.SetColor(name, value);
            }
        }

        /// <summary>
        /// 开启溶解
        /// </summary>
        public void SetBurn(int shader, float time, float delay)
        {
            // Needs both the model and a material. Otherwise it does nothing, because BurnPro
            // drives this flag's material, burning with the material's own _BurnTex.
            if (_mat != null && _model != null)
            {
                _model.AddComponent<BurnPro>().Init(this, shader, _mat.GetTexture(BurnPro.burnName), time, delay);
            }
        }

        /// <summary>
        /// 准备工作
        /// </summary>
        public void ReadyToWork(int modelIndex, int matIndex)
        {
            // Resets the counters before the handles start, so OKs from an earlier load are not
            // counted.
            _loading = false;
            _done = false;
            _count = 0;

            _modelDr.ReadyToWork(modelIndex);
            _matDr.ReadyToWork(matIndex);

            // Turned on only after both handles have started. An OK that arrives during their
            // ReadyToWork is counted but cannot finish the flag early; the _Done call below
            // finishes it if both OKs have already arrived.
            _loading = true; // 开启检测
            _load = _modelDr.load || _matDr.load;

            _Done();
        }

        public void OK()
        {
            // With _num at 2, the second OK since ReadyToWork completes loading.
            _count += 1;
            _Done();
        }

        public void Crash(string log = "")
        {
            // Failures from either handle go straight to the owner.
            _iLoad.Crash(log);
        }

        /// <summary>
        /// 缓存资源
        /// </summary>
        public void Knock()
        {
            // Acts only between ReadyToWork and Combine, while loading is still enabled and
            // something was to be loaded.
            if(!_load) return;
            if (!_loading) return;

            _Knock();
        }

        /// <summary>
        /// 构建资源
        /// </summary>
        public void Combine()
        {
            if (!_load) return;
            if (!_loading) return;

            // Clearing _loading first means Combine runs at most once per ReadyToWork, and later
            // OK calls no longer reach _Done.
            _loading = false;

            _modelDr.Combine();
            _matDr.Combine();

            // The model result must be a GameObject. A null result means nothing was loaded, and
            // Combine then ends without a crash report (see the last else branch).
            if (_modelDr.ob is GameObject)
            {
                _model = _modelDr.ob as GameObject;

                // Without a material the model keeps its own, and its renderer, animator and size
                // are still found.
                if (_matDr.ob == null || _matDr.ob is Material)
                {
                    if (_matDr.ob != null)
                    {
                        if (_shader == 0)
                        {
                            _mat = _matDr.duckMat.GetBaseMaterial(_shared);
                        }
                        else
                        {
                            _mat = _matDr.duckMat.GetShaderMaterial(StrForCS.GetStr(_shader), _shared);
                        }
                    }

                        // A model that already has an AvatarInfo reuses its cached renderer and
                        // animator and skips the search and the size calculation.
                        AvatarInfo info = _model.GetComponent<AvatarInfo>();
                        bool add = false;
                        if (info == null)
                        {
                            info = _model.AddComponent<AvatarInfo>();

                            _render = _model.transform.FindRender();
                            info.render = _render;
                            _anim = _model.transform.FindAnim();
                            info.anim = _anim;
                            add = true;
                        }
                        else
                        {
                            _render = info.render;
                            _anim = info.anim;
                        }


                        if (_render != null)
                        {
                            if (_mat != null) _render.sharedMaterial = _mat;

                            if (add)
                            {
                                // Size comes from the mesh bounds, rotated and scaled by the
                                // renderer's local transform. For example, extents (0.5, 1, 0.5)
                                // with no rotation and local scale 2 become (1, 2, 1), giving
                                // height 4 and radius 1.
                                if (_render is SkinnedMeshRenderer)
                                {
                                    Transform tr = _render.gameObject.transform;
                                    Vector3 extents = (_render as SkinnedMeshRenderer).localBounds.extents;
                                    // Rotation can make components negative, hence the Abs calls
                                    // below.
                                    extents = tr.localRotation * extents;
                                    extents = new Vector3(extents.x * tr.localScale.x, extents.y * tr.localScale.y,
                                            extents.z * tr.localScale.z);

                                    info.height = Mathf.Abs(extents.y) * 2;
                                    info.radius = Mathf.Max(Mathf.Abs(extents.x), Mathf.Abs(extents.z));
                                }
                                else if (_render is MeshRenderer)
                                {
                                    // A MeshRenderer without a MeshFilter keeps AvatarInfo's
                                    // default size of 0.
                                    MeshFilter mf = _render.gameObject.GetComponent<MeshFilter>();
                                    if (mf != null)
                                    {
                                        Transform tr = _render.gameObject.transform;
                                        Vector3 extents = mf.sharedMesh.bounds.extents;
                                        extents = tr.localRotation * extents;
                                        extents = new Vector3(extents.x * tr.localScale.x, extents.y * tr.localScale.y,
                                            extents.z * tr.localScale.z);

                                        info.height = Mathf.Abs(extents.y) * 2;
                                        info.radius = Mathf.Max(Mathf.Abs(extents.x), Mathf.Abs(extents.z));
                                    }
                                }
                            }
                        }
                        else
                        {
                            // A model with no renderer is reported to the owner as a crash, but
                            // the model and material stay assigned.
                            _iLoad.Crash();
                            Logger.Error("({0}) no render", _modelDr.using_path);
                        }
                }
                else
                {
                    _iLoad.Crash();
                    Logger.Error("({0}) is not Material", _matDr.using_path);
                }
            }
            else
            {
                if (_modelDr.ob != null)
                {
                    _iLoad.Crash();
                    Logger.Error("({0}) is not GameObject", _modelDr.using_path);
                }
            }
        }

        /// <summary>
        /// 计算高度
        /// </summary>
        public void CalcSize()
        {
            // Must follow Combine: it reads the AvatarInfo on _model and copies the cached size
            // only when a renderer was found.
            AvatarInfo info = _model.GetComponent<AvatarInfo>();
            if (info != null && _render != null)
            {
                _height = info.height;
                _radius = info.radius;
            }
        }

        /// <summary>
        /// 卸载资源
        /// </summary>
        public void Dispose()
        {
            // Resets the state but keeps both handles so the flag can load again; Del is the call
            // that drops them.
            _loading = _done = _load = false;
            _count = 0;

            _height = _radius = 0;
            _shader = 0;
            _shared = true;

            // Runs before the handles are disposed because it uses _matDr.duckMat to return the
            // material.
            _Knock();

            _modelDr.Dispose();
            _matDr.Dispose();
        }

        /// <summary>
        /// 删除所有东西
        /// </summary>
        public void Del()
        {
            // After Del the flag holds no handles or owner and is back in SCVMgr's pool; only
            // SetInfo makes it usable again.
            _iLoad = null;

            _Knock();

            _modelDr.Del();
            _modelDr = null;

            _matDr.Del();
            _matDr = null;

            SCVMgr.Instance.RecycleAvatarFlag(this);
        }

        private void _Knock()
        {
            // The material is detached from the renderer before being returned, so the renderer no
            // longer points at it.
            if (_render != null && _mat != null)
            {
                _render.sharedMaterial = null;
            }
            if (_mat != null)
            {
                _matDr.duckMat.RestoreMaterial(_mat);
            }
            if (_model != null)
            {
                // Effect components are destroyed at once so they stop writing to this flag's
                // material in their Update.
                DisappearPro disappear = _model.GetComponent<DisappearPro>();
                if (disappear != null)
                {
                    Object.DestroyImmediate(disappear);
                }
                BurnPro burn = _model.GetComponent<BurnPro>();
                if (burn != null)
                {
                    Object.DestroyImmediate(burn);
                }
            }

            // Only references are cleared here; the model GameObject itself is not destroyed.
            _model = null;
            _render = null;
            _anim = null;
            _mat = null;
        }

        private void _Done()
        {
            // Ignored during ReadyToWork's handle setup and after Combine, because _loading is
            // false at those times.
            if(!_loading) return;

            if (_count == _num)
            {
                _done = true;
                _iLoad.OK();
            }
        }
    }
}
