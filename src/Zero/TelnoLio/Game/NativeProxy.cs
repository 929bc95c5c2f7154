/*
 * Unity component that connects the game with native platform code. Init adds it to a GameObject,
 * stores it as the singleton and tells the native side that GameObject's name, so native messages
 * can reach the public string-argument methods below. Native calls meant for Lua pass through
 * HandleNativeCall to the function that PrepareLuaCall found. Device events update DeviceInfo
 * directly, and version checks report back through the callback saved by CheckAppVersion.
 */
using System;
using UnityEngine;
using Zero.Plugins.Base;
using Zero.Plugins.Extend;
using Zero.Plugins.Utils;
using DuckEngine.AB;

namespace Zero.TelnoLio.Game
{
    public class NativeProxy : BaseNativeProxy
    {
        #region =============================================== 基本(单例) ==============================================
        private static NativeProxy _instance;
        public static NativeProxy Instance
        {
            get
            {
                // Null until Init runs; AndroidProperty makes its calls through this property, so
                // Init must come first.
                return (_instance);
            }
        }
        
        public static NativeProxy Init(GameObject gameObj)
        {
            // Each call adds another component and replaces the stored instance.
            _instance = gameObj.AddComponent<NativeProxy>();
            _instance.CsCallNative("setDefaultCallbackGameObj", new object[] { gameObj.name });
            return _instance;
        }
        #endregion
       
        #region =============================================== 函数指针 ==============================================
        /// <summary>
        /// The XLua attribute marks this delegate for C#-to-Lua bridging, so a Lua function can be
        /// fetched as this delegate type.
        /// </summary>
        [XLua.CSharpCallLua]
        public delegate void HandleNativeCallDelegate(string jsonStr);

        private static HandleNativeCallDelegate _luaFunc = null;

        public static void PrepareLuaCall(XLua.LuaTable luaG)
        {            
            // A null table clears the Lua handler, while a table without NativeInterface leaves
            // the previous handler in place.
            if (luaG != null)
            {
                XLua.LuaTable nativeInterface = luaG.Get<XLua.LuaTable>("NativeInterface");
                if (nativeInterface != null)
                {
                    _luaFunc = nativeInterface.Get<HandleNativeCallDelegate>("HandleNativeCall");
                }
            }
            else
            {
                _luaFunc = null;
            }
        }

        //检查最后版本更新
        public void CheckAppVersion(string appId, string appVersion, CheckVersionCallBack callback)
        {
            // Only one callback is held, so a second check made before the reply replaces the
            // first callback.
            checkCallback = callback;
            // Sends the two values as a JSON-style array: appId "a1" and version "1.2" become
            // ["a1","1.2"].
            CommonCallNative("checkAppUpgrade", "[\"" +appId + "\",\"" + appVersion + "\"]");
        }

        //为了把 ProfileDataMgr 这个方法向Lua脚本导出，但是ProfileDataMgr类中的某些方法会调用NativeProxy.Instance.ZLoggerInfo
        //导致死循环；
        //这个方法的实现主要解决这种冗余性
        public void ZLoggerInfo(string str)
        {
            BaseLogger.Info(str);
        }
        public void ZLoggerWarning(string str)
        {
            BaseLogger.Warning(str);
        }
        public void ZLoggerError(string str)
        {
            BaseLogger.Error(str);
        }                

        public void HandleNativeCall(string jsonStr)
        {
            if (_luaFunc != null)
            {
                try
                {
                    // Exceptions raised in Lua are logged together with the payload and then
                    // swallowed, so the native caller never sees them.
                    _luaFunc(jsonStr);
                }
                catch (System.Exception e)
                {
                    BaseLogger.Error("调用 HandleNativeCall 异常, jsonStr={0} ({1})", new object[] { jsonStr, e.Message });
                    return;
                }

            }
            else
            {
                BaseLogger.Error("无法调用lua函数HandleNativeCall(==null) argv={0}", new object[] { jsonStr });
            }
        }
        #endregion

        #region =============================================== 回调方法集 ==============================================

        /// <summary>
        /// The payload is ignored; any change in the system rotation setting just applies the
        /// portrait lock again.
        /// </summary>
        public void callback_RotateSetChange(string data)
        {
            // 重新设置屏幕方向
            Zero.TelnoLio.Game.DeviceDepConfigMgr.Instance.ApplyScreenRotationSetting();
        }

        public void callback_BatteryStatusChanged(string data)
        {
            // int.Parse here and float.Parse below throw when the payload is not a number.
            DeviceInfo.BatteryState = int.Parse(data);
        }

        public void callback_BatteryChanged(string data)
        {
            DeviceInfo.Battery = float.Parse(data);
        }

        /// <summary>
        /// 正常网络切换回调
        /// </summary>
        /// <param name="data"></param>
        public void callback_NetworkChange(string data)
        {
            int _type = int.Parse(data);
            DeviceInfo.SetNetWorkType(_type);
        }

        private CheckVersionCallBack checkCallback;
        public delegate void CheckVersionCallBack(int code);

        /// <summary>
        /// 检查版本回调
        /// </summary>
        /// <param name="state"></param>
        public void callback_CheckVersion(string state)
        {            
            // Only "0" and "1" reach the callback; any other state is ignored.
            if (state == "0")//有最新版本
            {
                //显示更新(最新版本) 按钮
                checkCallback(0);
            }
            else if (state == "1")//无最新版本
            {
                checkCallback(1);
            }            
        }

        #endregion

    }
}
