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
    public class ZeroPluginsCommonDriverConfigWrap
    {
        public static void __Register(RealStatePtr L)
        {
			ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			System.Type type = typeof(Zero.Plugins.Common.DriverConfig);
			Utils.BeginObjectRegister(type, L, translator, 0, 0, 0, 0, -1);
			
			
			Utils.EndObjectRegister(type, L, translator, null, null,
			    null, null, null);

		    Utils.BeginClassRegister(type, L, __CreateInstance, 3, 5, 5);
			
			
            
			Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "defaultFrame", _g_get_defaultFrame);
            Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "lowFrame", _g_get_lowFrame);
            Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "urlListContent", _g_get_urlListContent);
            Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "urlList", _g_get_urlList);
            Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "isCheckUpdate", _g_get_isCheckUpdate);
            
			Utils.RegisterFunc(L, Utils.CLS_SETTER_IDX, "defaultFrame", _s_set_defaultFrame);
            Utils.RegisterFunc(L, Utils.CLS_SETTER_IDX, "lowFrame", _s_set_lowFrame);
            Utils.RegisterFunc(L, Utils.CLS_SETTER_IDX, "urlListContent", _s_set_urlListContent);
            Utils.RegisterFunc(L, Utils.CLS_SETTER_IDX, "urlList", _s_set_urlList);
            Utils.RegisterFunc(L, Utils.CLS_SETTER_IDX, "isCheckUpdate", _s_set_isCheckUpdate);
            
			Utils.RegisterObject(L, translator, Utils.CLS_IDX, "GameResolutionWidth", Zero.Plugins.Common.DriverConfig.GameResolutionWidth);
			Utils.RegisterObject(L, translator, Utils.CLS_IDX, "GameResolutionHeight", Zero.Plugins.Common.DriverConfig.GameResolutionHeight);
            
			
			Utils.EndClassRegister(type, L, translator);
        }

        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        private static int __CreateInstance(RealStatePtr L)
        {
            return LuaAPI.luaL_error(L, "Zero.Plugins.Common.DriverConfig does not have a constructor!");
        }
        
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        private static int _g_get_defaultFrame(RealStatePtr L)
        {
		    try {
                
			    LuaAPI.xlua_pushinteger(L, Zero.Plugins.Common.DriverConfig.defaultFrame);
            } catch(System.Exception e) {
				return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        private static int _g_get_lowFrame(RealStatePtr L)
        {
		    try {
                
			    LuaAPI.xlua_pushinteger(L, Zero.Plugins.Common.DriverConfig.lowFrame);
            } catch(System.Exception e) {
				return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        private static int _g_get_urlListContent(RealStatePtr L)
        {
		    try {
                
			    LuaAPI.lua_pushstring(L, Zero.Plugins.Common.DriverConfig.urlListContent);
            } catch(System.Exception e) {
				return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        private static int _g_get_urlList(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    translator.Push(L, Zero.Plugins.Common.DriverConfig.urlList);
            } catch(System.Exception e) {
				return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        private static int _g_get_isCheckUpdate(RealStatePtr L)
        {
		    try {
                
			    LuaAPI.lua_pushboolean(L, Zero.Plugins.Common.DriverConfig.isCheckUpdate);
            } catch(System.Exception e) {
				return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }
        
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        private static int _s_set_defaultFrame(RealStatePtr L)
        {
		    try {
                
			    Zero.Plugins.Common.DriverConfig.defaultFrame = LuaAPI.xlua_tointeger(L, 1);
            } catch(System.Exception e) {
				return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        private static int _s_set_lowFrame(RealStatePtr L)
        {
		    try {
                
			    Zero.Plugins.Common.DriverConfig.lowFrame = LuaAPI.xlua_tointeger(L, 1);
            } catch(System.Exception e) {
				return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        private static int _s_set_urlListContent(RealStatePtr L)
        {
		    try {
                
			    Zero.Plugins.Common.DriverConfig.urlListContent = LuaAPI.lua_tobytes(L, 1);
            } catch(System.Exception e) {
				return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        private static int _s_set_urlList(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    Zero.Plugins.Common.DriverConfig.urlList = (Zero.Plugins.Common.UrlList)translator.GetObject(L, 1, typeof(Zero.Plugins.Common.UrlList));
            } catch(System.Exception e) {
				return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        private static int _s_set_isCheckUpdate(RealStatePtr L)
        {
		    try {
                
			    Zero.Plugins.Common.DriverConfig.isCheckUpdate = LuaAPI.lua_toboolean(L, 1);
            } catch(System.Exception e) {
				return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
		
		
		
		
    }
}
