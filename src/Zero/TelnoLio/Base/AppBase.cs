/*
 * Base for the app's entry component: subclasses register modules with AddModule, and Unity's
 * frame callbacks are forwarded to the modules that asked for each one. Startup, focus and pause
 * events go to overridable Proc hooks. Teardown happens exactly once, whether quit or destroy
 * comes first.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Zero.TelnoLio.Base
{
    /// <summary>
    /// 应用入口基类: 管理模块并驱动它们的帧更新
    /// </summary>
    public class AppBase : MonoBehaviour
    {
        /// <summary>
        /// Every module, in adding order; the three lists below hold subsets of it, chosen by
        /// AddModule's flags.
        /// </summary>
        private List<CAppModule> _modules = new List<CAppModule>();
        private List<CAppModule> _updateModules = new List<CAppModule>();
        private List<CAppModule> _fixedUpdateModules = new List<CAppModule>();
        private List<CAppModule> _lateUpdateModules = new List<CAppModule>();
        private bool _destroyed = false;

        protected virtual void AwakeProc()
        {
        }

        protected virtual void StartProc()
        {
        }

        protected virtual void OnApplicationFocusProc(bool focus)
        {
        }

        protected virtual void OnApplicationPauseProc(bool pause)
        {
        }

        /// <summary>
        /// Destroys modules in reverse order of adding, so later modules go before earlier ones; an
        /// override must call this to keep that behaviour.
        /// </summary>
        protected virtual void Destroy()
        {
            for (int i = _modules.Count - 1; i >= 0; i--)
            {
                _modules[i].Destroy();
            }
            _modules.Clear();
            _updateModules.Clear();
            _fixedUpdateModules.Clear();
            _lateUpdateModules.Clear();
        }

        /// <summary>
        /// By default a module gets Update only. A module added twice is updated and destroyed
        /// twice.
        /// </summary>
        protected void AddModule(CAppModule module, bool needUpdate = true, bool needFixedUpdate = false, bool needLateUpdate = false)
        {
            _modules.Add(module);
            if (needUpdate)
                _updateModules.Add(module);
            if (needFixedUpdate)
                _fixedUpdateModules.Add(module);
            if (needLateUpdate)
                _lateUpdateModules.Add(module);
        }

        void Awake()
        {
            AwakeProc();
        }

        void Start()
        {
            StartProc();
        }

        // 模块可能在更新中被添加, 按开始时的数量遍历
        void Update()
        {
            int count = _updateModules.Count;
            for (int i = 0; i < count; i++)
            {
                _updateModules[i].Update();
            }
        }

        void FixedUpdate()
        {
            int count = _fixedUpdateModules.Count;
            for (int i = 0; i < count; i++)
            {
                _fixedUpdateModules[i].FixedUpdate();
            }
        }

        void LateUpdate()
        {
            int count = _lateUpdateModules.Count;
            for (int i = 0; i < count; i++)
            {
                _lateUpdateModules[i].LateUpdate();
            }
        }

        void OnApplicationFocus(bool focus)
        {
            OnApplicationFocusProc(focus);
        }

        void OnApplicationPause(bool pause)
        {
            OnApplicationPauseProc(pause);
        }

        void OnApplicationQuit()
        {
            DestroyOnce();
        }

        void OnDestroy()
        {
            DestroyOnce();
        }

        private void DestroyOnce()
        {
            // Unity sends both quit and destroy when the app exits; the flag stops the modules
            // from being destroyed a second time.
            if (_destroyed)
                return;
            _destroyed = true;
            Destroy();
        }
    }
}
