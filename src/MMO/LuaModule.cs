/*
 * Module that owns the xLua environment. Init creates it, routes require through LuaFileManager,
 * registers the native pbc and cjson libraries, runs 'x.LuaStart', and caches Lua's global Update,
 * FixedUpdate, LateUpdate and application-event functions as delegates. Unity frame and app events
 * are then forwarded to those delegates only while _luaEnv is non-null, so after a failed Init or
 * a Destroy every forwarder does nothing. StartGame, ExitGame and DestroyGame call Lua globals of
 * the same name and only log failures. RestartGame tears down, reloads the files and starts again.
 */
using System;
using System.Collections;
using Zero.TelnoLio.Base;
using Zero.TelnoLio.Game;
using UnityEngine;
using XLua;
using XLua.LuaDLL;

namespace MMO
{
    public class LuaModule : CAppModule
    {
        /// <summary>
        /// LuaEnv.Tick runs once every 100 Update frames; at 60 fps that is about every 1.7
        /// seconds.
        /// </summary>
        private const int TICK_COUNT = 100;
        #region native
        [CSharpCallLua]
        public delegate void UpdateD(float time, float unscaledTime, float deltaTime, float unscaledDeltaTime);
        [CSharpCallLua]
        public delegate void FixedUpdateD(float fixedDeltaTime);
        [CSharpCallLua]
        public delegate void LateUpdateD();
        [CSharpCallLua]
        public delegate void OnApplicationEventProcD(bool focus);
        #endregion

        UpdateD _updateD = null;
        FixedUpdateD _fixedUpdateD = null;
        LateUpdateD _lateUpdateD = null;
        OnApplicationEventProcD _onApplicationFocusProcD = null;
        OnApplicationEventProcD _onApplicationPauseProcD = null;

        LuaEnv _luaEnv = null;
        LuaModuleLogRecord _logRecord = null;

        int _stepCount = 0;

        /// <summary>
        /// xLua calls this loader for each require, passing the module name.
        /// </summary>
        byte[] LuaLoader( ref string luaModule )
        {
            return LuaFileManager.Instance.GetLuaBytes( luaModule );
        }

        /// <summary>
        /// MonoPInvokeCallback lets native Lua code call these static functions on AOT platforms
        /// such as IL2CPP.
        /// </summary>
        [MonoPInvokeCallback(typeof(lua_CSFunction))]
        static int Loadpbc( System.IntPtr L )
        {
            return Lua.luaopen_protobuf_c(L);
        }

        [MonoPInvokeCallback(typeof(lua_CSFunction))]
        public static int LoadCjson( System.IntPtr L )
        {
            return Lua.luaopen_cjson(L);
        }

        [MonoPInvokeCallback( typeof( lua_CSFunction ) )]
        public static int LoadCjsonSafe( System.IntPtr L )
        {
            return Lua.luaopen_cjson_safe(L);
        }

        void RegisterLuaDll( LuaEnv env )
        {
            // AddBuildin makes require 'pbc', 'cjson' and 'cjson.safe' open the native libraries.
            env.AddBuildin("pbc", Loadpbc);
            env.AddBuildin("cjson", LoadCjson);
            env.AddBuildin("cjson.safe", LoadCjsonSafe);
        }
        
        //lua全局表
        static LuaEnv _curLuaEnv = null;
        /// <summary>
        /// Returns null before Init and after Destroy, when no environment exists.
        /// </summary>
        public static LuaTable CurEnvGlobal()
        {
            if( _curLuaEnv != null )
            {
                return _curLuaEnv.Global;
            }
            return null;
        }
        
        public override void Init( )
        {
            //lua虚拟环境
            _luaEnv = new LuaEnv();
            // _curLuaEnv mirrors the latest environment so CurEnvGlobal can reach it statically.
            _curLuaEnv = _luaEnv;
            _luaEnv.AddLoader(LuaLoader);
            RegisterLuaDll( _luaEnv ); //要在require 'x.LuaStart'之前
            _logRecord = new LuaModuleLogRecord( _luaEnv );
            _luaEnv.Global.Set("CS_logRecord", _logRecord); //要在require 'x.LuaStart'之前
            try
            {
                // If the start script throws, Destroy clears the environment and Init returns
                // early, leaving the delegates null.
                _luaEnv.DoString( "require 'x.LuaStart'", "chunk" );
            } catch( Exception e )
            {
                ZLogger.Error( e.Message );
                Destroy();
                ZLogger.Error("Lua Init failed");
                return;
            }

            _updateD = _luaEnv.Global.Get<UpdateD>("Update");
            _fixedUpdateD = _luaEnv.Global.Get<FixedUpdateD>("FixedUpdate");
            _lateUpdateD = _luaEnv.Global.Get<LateUpdateD>("LateUpdate");
            _onApplicationFocusProcD = _luaEnv.Global.Get<OnApplicationEventProcD>("OnApplicationFocusProc");
            _onApplicationPauseProcD = _luaEnv.Global.Get<OnApplicationEventProcD>("OnApplicationPauseProc");
            // The assert checks that the start script defined all five global functions.
            ZLogger.Assert( _luaEnv != null && _updateD != null && _fixedUpdateD != null && _lateUpdateD != null && _onApplicationFocusProcD != null && _onApplicationPauseProcD != null ); //断言
            NativeProxy.PrepareLuaCall(_luaEnv.Global); //C#调用一些lua方法要提前设置

            //lua、pb文件读取完成后，释放一些内存
            LuaFileManager.Instance.RemoveUsedLuaBytes();
            PBFileManager.Instance.RemoveUsedPBBytes();
        }

        public override void Destroy( )
        {
            _logRecord = null;
            if( _luaEnv != null )
            {
                // The delegates are dropped first so this module holds no Lua functions when the
                // environment is ticked and disposed; DestroyGame still runs because _luaEnv is
                // not yet null.
                _updateD = null;
                _fixedUpdateD = null;
                _lateUpdateD = null;
                _onApplicationFocusProcD = null;
                _onApplicationPauseProcD = null;

                DestroyGame();
                NativeProxy.PrepareLuaCall(null);
                _luaEnv.Tick();
                _luaEnv.Dispose();
                _luaEnv = null;
                _curLuaEnv = null;
            }

            // The cached file bytes are cleared even when no environment exists.
            LuaFileManager.Instance.RemoveAllLuaBytes();
            PBFileManager.Instance.RemoveAllPBBytes();
        }

        public override void Update( )
        {
            if( _luaEnv != null )
            {
                _updateD(Time.time, Time.unscaledTime, Time.deltaTime, Time.unscaledDeltaTime);
                _stepCount++;
                if( _stepCount >= TICK_COUNT )
                {
                    _luaEnv.Tick();
                    _stepCount = 0;
                }
            }
        }

        public override void FixedUpdate( )
        {
            if( _luaEnv != null )
                _fixedUpdateD(Time.fixedDeltaTime);
        }

        public override void LateUpdate( )
        {
            if( _luaEnv != null )
            {
                _lateUpdateD();
			
                // Pressing Escape asks Lua to exit through ExitGame.
                if( Input.GetKeyDown(KeyCode.Escape) )
                {
                    ExitGame();
                }
            }
        }

        public void OnApplicationFocusProc( bool focus )
        {
            // Focus and pause share the OnApplicationEventProcD signature and pass the new bool
            // state.
            if( _luaEnv != null )
                _onApplicationFocusProcD( focus );
        }

        public void OnApplicationPauseProc( bool pause )
        {
            if( _luaEnv != null )
                _onApplicationPauseProcD( pause );
        }

        public void StartGame( )
        {
            // Failures are caught and logged rather than thrown, including a call made when no
            // environment exists.
            try {
                _luaEnv.Global.Get<LuaFunction>("StartGame").Call();
            }
            catch( Exception e ){
                ZLogger.Error( "StartGame failed {0}" , e.Message );
            }
        }

        public void ExitGame( )
        {
            try {
                _luaEnv.Global.Get<LuaFunction>("ExitGame").Call();	
            }
            catch( Exception e ){
                ZLogger.Error( "ExitGame failed {0}" , e.Message );
            }
        }

        public void DestroyGame( )
        {
            try {
                _luaEnv.Global.Get<LuaFunction>("DestroyGame").Call();
            }
            catch( Exception e ){
                ZLogger.Error( "DestroyGame failed {0}" , e.Message );
            }
        }

        /// <summary>
        /// Destroy releases all Lua and PB bytes, so both file managers must reload before Init can
        /// require 'x.LuaStart' again.
        /// </summary>
        IEnumerator RestartGame()
        {
            //用协程，为了让调用者，销毁自己
            yield return null;
            Destroy();
            yield return null;
            yield return PBFileManager.Instance.Init(null);
            yield return LuaFileManager.Instance.Init(null);
            Init();
            StartGame();
        }
    }
}
