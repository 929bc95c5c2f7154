#if USE_UNI_LUA
using LuaAPI = UniLua.Lua;
using RealStatePtr = UniLua.ILuaState;
using LuaCSFunction = UniLua.CSharpFunctionDelegate;
#else
using LuaAPI = XLua.LuaDLL.Lua;
using RealStatePtr = System.IntPtr;
using LuaCSFunction = XLua.LuaDLL.lua_CSFunction;
#endif

using System;

using XLua;

namespace XLua.CSObjectWrap
{
    public class ZeroPluginsCommonDriverCommPathsWrap
    {
        public static void __Register(RealStatePtr L)
        {
			ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			System.Type type = typeof(Zero.Plugins.Common.DriverCommPaths);
			Utils.BeginObjectRegister(type, L, translator, 0, 0, 0, 0, -1);
			
			
			Utils.EndObjectRegister(type, L, translator, null, null,
			    null, null, null);

		    Utils.BeginClassRegister(type, L, __CreateInstance, 18, 0, 0);
			
			Utils.RegisterObject(L, translator, Utils.CLS_IDX, "ABFilePostfix", Zero.Plugins.Common.DriverCommPaths.ABFilePostfix);
			Utils.RegisterObject(L, translator, Utils.CLS_IDX, "UrlListFilePath_ForAndroid", Zero.Plugins.Common.DriverCommPaths.UrlListFilePath_ForAndroid);
			Utils.RegisterObject(L, translator, Utils.CLS_IDX, "UrlListFilePath_ForIOS", Zero.Plugins.Common.DriverCommPaths.UrlListFilePath_ForIOS);
			Utils.RegisterObject(L, translator, Utils.CLS_IDX, "UrlListFilePath_ForOther", Zero.Plugins.Common.DriverCommPaths.UrlListFilePath_ForOther);
			Utils.RegisterObject(L, translator, Utils.CLS_IDX, "UrlListFilePath", Zero.Plugins.Common.DriverCommPaths.UrlListFilePath);
			Utils.RegisterObject(L, translator, Utils.CLS_IDX, "LocalDriverVerFilePath", Zero.Plugins.Common.DriverCommPaths.LocalDriverVerFilePath);
			Utils.RegisterObject(L, translator, Utils.CLS_IDX, "ServerDriverVerFilePath", Zero.Plugins.Common.DriverCommPaths.ServerDriverVerFilePath);
			Utils.RegisterObject(L, translator, Utils.CLS_IDX, "DriverLoadingBGPath", Zero.Plugins.Common.DriverCommPaths.DriverLoadingBGPath);
			Utils.RegisterObject(L, translator, Utils.CLS_IDX, "DriverLoadViewPath", Zero.Plugins.Common.DriverCommPaths.DriverLoadViewPath);
			Utils.RegisterObject(L, translator, Utils.CLS_IDX, "GameVersionFilePath", Zero.Plugins.Common.DriverCommPaths.GameVersionFilePath);
			Utils.RegisterObject(L, translator, Utils.CLS_IDX, "GameVersionPkgFilePath", Zero.Plugins.Common.DriverCommPaths.GameVersionPkgFilePath);
			Utils.RegisterObject(L, translator, Utils.CLS_IDX, "GameVersionFilePath_local", Zero.Plugins.Common.DriverCommPaths.GameVersionFilePath_local);
			Utils.RegisterObject(L, translator, Utils.CLS_IDX, "DllFilePath", Zero.Plugins.Common.DriverCommPaths.DllFilePath);
			Utils.RegisterObject(L, translator, Utils.CLS_IDX, "GameStartDataFilePath", Zero.Plugins.Common.DriverCommPaths.GameStartDataFilePath);
			Utils.RegisterObject(L, translator, Utils.CLS_IDX, "ZeroJarFilePath", Zero.Plugins.Common.DriverCommPaths.ZeroJarFilePath);
			Utils.RegisterObject(L, translator, Utils.CLS_IDX, "ExtraVersionFilePath", Zero.Plugins.Common.DriverCommPaths.ExtraVersionFilePath);
			Utils.RegisterObject(L, translator, Utils.CLS_IDX, "ExtraVersionFilePath_local", Zero.Plugins.Common.DriverCommPaths.ExtraVersionFilePath_local);
            
			
			Utils.EndClassRegister(type, L, translator);
        }

        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        private static int __CreateInstance(RealStatePtr L)
        {
            return LuaAPI.luaL_error(L, "Zero.Plugins.Common.DriverCommPaths does not have a constructor!");
        }
        
		
		
    }
}
