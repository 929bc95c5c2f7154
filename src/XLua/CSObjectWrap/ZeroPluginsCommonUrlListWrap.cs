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
    public class ZeroPluginsCommonUrlListWrap
    {
        public static void __Register(RealStatePtr L)
        {
			ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			System.Type type = typeof(Zero.Plugins.Common.UrlList);
			Utils.BeginObjectRegister(type, L, translator, 0, 2, 7, 7, -1);
			
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "LoadConfig", _m_LoadConfig);
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "SetBackupState", _m_SetBackupState);
			
			
			Utils.RegisterFunc(L, Utils.GETTER_IDX, "baseUrl", _g_get_baseUrl);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "configFileUrl", _g_get_configFileUrl);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "updateUrl", _g_get_updateUrl);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "updatePacakgeUrl", _g_get_updatePacakgeUrl);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "versionCustomContent", _g_get_versionCustomContent);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "gameReleaseVersion", _g_get_gameReleaseVersion);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "useBackup", _g_get_useBackup);
            
			Utils.RegisterFunc(L, Utils.SETTER_IDX, "baseUrl", _s_set_baseUrl);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "configFileUrl", _s_set_configFileUrl);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "updateUrl", _s_set_updateUrl);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "updatePacakgeUrl", _s_set_updatePacakgeUrl);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "versionCustomContent", _s_set_versionCustomContent);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "gameReleaseVersion", _s_set_gameReleaseVersion);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "useBackup", _s_set_useBackup);
            
			Utils.EndObjectRegister(type, L, translator, null, null,
			    null, null, null);

		    Utils.BeginClassRegister(type, L, __CreateInstance, 1, 0, 0);
			
			
			Utils.EndClassRegister(type, L, translator);
        }

        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        private static int __CreateInstance(RealStatePtr L)
        {
		    
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                
                if(LuaAPI.lua_gettop(L) == 1)
                {
                    
                    Zero.Plugins.Common.UrlList gen_ret = new Zero.Plugins.Common.UrlList();
                    translator.Push(L, gen_ret);
                    return 1;
                }
                
            }
            catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return LuaAPI.luaL_error(L, "invalid arguments to Zero.Plugins.Common.UrlList constructor!");
            
        }
        
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        private static int _m_LoadConfig(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    Zero.Plugins.Common.UrlList gen_to_be_invoked = (Zero.Plugins.Common.UrlList)translator.FastGetCSObj(L, 1);
                string _content = LuaAPI.lua_tostring(L, 2);
                
                gen_to_be_invoked.LoadConfig( _content );
                
                
                
                return 0;
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        private static int _m_SetBackupState(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    Zero.Plugins.Common.UrlList gen_to_be_invoked = (Zero.Plugins.Common.UrlList)translator.FastGetCSObj(L, 1);
            
                gen_to_be_invoked.SetBackupState(  );
            
                
                
                return 0;
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        private static int _g_get_baseUrl(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    Zero.Plugins.Common.UrlList gen_to_be_invoked = (Zero.Plugins.Common.UrlList)translator.FastGetCSObj(L, 1);
                LuaAPI.lua_pushstring(L, gen_to_be_invoked.baseUrl);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        private static int _g_get_configFileUrl(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    Zero.Plugins.Common.UrlList gen_to_be_invoked = (Zero.Plugins.Common.UrlList)translator.FastGetCSObj(L, 1);
                LuaAPI.lua_pushstring(L, gen_to_be_invoked.configFileUrl);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        private static int _g_get_updateUrl(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    Zero.Plugins.Common.UrlList gen_to_be_invoked = (Zero.Plugins.Common.UrlList)translator.FastGetCSObj(L, 1);
                LuaAPI.lua_pushstring(L, gen_to_be_invoked.updateUrl);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        private static int _g_get_updatePacakgeUrl(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    Zero.Plugins.Common.UrlList gen_to_be_invoked = (Zero.Plugins.Common.UrlList)translator.FastGetCSObj(L, 1);
                LuaAPI.lua_pushstring(L, gen_to_be_invoked.updatePacakgeUrl);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        private static int _g_get_versionCustomContent(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    Zero.Plugins.Common.UrlList gen_to_be_invoked = (Zero.Plugins.Common.UrlList)translator.FastGetCSObj(L, 1);
                LuaAPI.lua_pushstring(L, gen_to_be_invoked.versionCustomContent);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        private static int _g_get_gameReleaseVersion(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    Zero.Plugins.Common.UrlList gen_to_be_invoked = (Zero.Plugins.Common.UrlList)translator.FastGetCSObj(L, 1);
                LuaAPI.lua_pushstring(L, gen_to_be_invoked.gameReleaseVersion);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        private static int _g_get_useBackup(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    Zero.Plugins.Common.UrlList gen_to_be_invoked = (Zero.Plugins.Common.UrlList)translator.FastGetCSObj(L, 1);
                LuaAPI.lua_pushstring(L, gen_to_be_invoked.useBackup);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        private static int _s_set_baseUrl(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    Zero.Plugins.Common.UrlList gen_to_be_invoked = (Zero.Plugins.Common.UrlList)translator.FastGetCSObj(L, 1);
                gen_to_be_invoked.baseUrl = LuaAPI.lua_tostring(L, 2);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        private static int _s_set_configFileUrl(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    Zero.Plugins.Common.UrlList gen_to_be_invoked = (Zero.Plugins.Common.UrlList)translator.FastGetCSObj(L, 1);
                gen_to_be_invoked.configFileUrl = LuaAPI.lua_tostring(L, 2);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        private static int _s_set_updateUrl(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    Zero.Plugins.Common.UrlList gen_to_be_invoked = (Zero.Plugins.Common.UrlList)translator.FastGetCSObj(L, 1);
                gen_to_be_invoked.updateUrl = LuaAPI.lua_tostring(L, 2);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        private static int _s_set_updatePacakgeUrl(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    Zero.Plugins.Common.UrlList gen_to_be_invoked = (Zero.Plugins.Common.UrlList)translator.FastGetCSObj(L, 1);
                gen_to_be_invoked.updatePacakgeUrl = LuaAPI.lua_tostring(L, 2);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        private static int _s_set_versionCustomContent(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    Zero.Plugins.Common.UrlList gen_to_be_invoked = (Zero.Plugins.Common.UrlList)translator.FastGetCSObj(L, 1);
                gen_to_be_invoked.versionCustomContent = LuaAPI.lua_tostring(L, 2);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        private static int _s_set_gameReleaseVersion(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    Zero.Plugins.Common.UrlList gen_to_be_invoked = (Zero.Plugins.Common.UrlList)translator.FastGetCSObj(L, 1);
                gen_to_be_invoked.gameReleaseVersion = LuaAPI.lua_tostring(L, 2);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        private static int _s_set_useBackup(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    Zero.Plugins.Common.UrlList gen_to_be_invoked = (Zero.Plugins.Common.UrlList)translator.FastGetCSObj(L, 1);
                gen_to_be_invoked.useBackup = LuaAPI.lua_tostring(L, 2);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
		
		
		
		
    }
}
