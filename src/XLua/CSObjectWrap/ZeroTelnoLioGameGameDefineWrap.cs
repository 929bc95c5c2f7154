/*
 * Makes the static members of Zero.TelnoLio.Game.GameDefine readable from Lua through getter
 * callbacks, and lets Lua assign GAME_VERSION through a single setter. __Register gives the
 * instance side no members. It then fills the class table with seventeen getters and one setter,
 * with __CreateInstance as the constructor. Values stored once at registration would be a fixed
 * copy, but each getter here reads its field on every Lua access. So a GAME_VERSION written
 * through the setter shows up in later reads. Every callback turns a C# exception into a Lua error
 * and returns the number of values it left on the Lua stack.
 */
namespace XLua.CSObjectWrap
{
    using Utils = XLua.Utils;
    
    
    public class ZeroTelnoLioGameGameDefineWrap
    {
        public static void __Register(System.IntPtr L)
        {
			ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			System.Type type = typeof(Zero.TelnoLio.Game.GameDefine);
			// All counts are zero, so GameDefine instances pushed to Lua carry no methods or
			// properties of their own.
			Utils.BeginObjectRegister(type, L, translator, 0, 0, 0, 0, -1);
			
			Utils.EndObjectRegister(type, L, translator, null, null, null, null, null);

            // The 17 and 1 match the getter and setter registrations that follow. Keep these
            // counts in step when a member is added or removed.
            Utils.BeginClassRegister(type, L, __CreateInstance, 1, 17, 1);
			// A name in CLS_GETTER_IDX is resolved by calling its function when Lua reads
			// GameDefine.<name>. The function's return value of 1 hands back the single pushed
			// result.
			Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "LOAD_ASSETBUNDLE", _g_get_LOAD_ASSETBUNDLE);
            Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "GAME_PUBLISH", _g_get_GAME_PUBLISH);
            Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "GAME_PUBLISH_NOTSHOWDEBUG", _g_get_GAME_PUBLISH_NOTSHOWDEBUG);
            Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "GAME_DEV_PUBLISH", _g_get_GAME_DEV_PUBLISH);
            Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "GAME_BETA_PUBLISH", _g_get_GAME_BETA_PUBLISH);
            Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "GAME_TEST_PUBLISH", _g_get_GAME_TEST_PUBLISH);
            Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "GAME_STABLE_PUBLISH", _g_get_GAME_STABLE_PUBLISH);
            Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "UNITY_5", _g_get_UNITY_5);
            Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "UNITY_2017", _g_get_UNITY_2017);
            Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "UNITY_EDITOR", _g_get_UNITY_EDITOR);
            Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "UNITY_IPHONE", _g_get_UNITY_IPHONE);
            Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "UNITY_IOS", _g_get_UNITY_IOS);
            Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "UNITY_ANDROID", _g_get_UNITY_ANDROID);
            Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "MYDUCK", _g_get_MYDUCK);
            Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "UNITY_X64MODE", _g_get_UNITY_X64MODE);
            // MONO_VERSION has a getter but no setter, so Lua can read it but has no registered
            // way to assign it.
            Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "MONO_VERSION", _g_get_MONO_VERSION);
            Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "GAME_VERSION", _g_get_GAME_VERSION);
            // GAME_VERSION is registered under the same name in both the getter and setter slots,
            // which makes it the one member Lua can both read and assign.
            Utils.RegisterFunc(L, Utils.CLS_SETTER_IDX, "GAME_VERSION", _s_set_GAME_VERSION);
            
			
            
			Utils.EndClassRegister(type, L, translator);
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int __CreateInstance(System.IntPtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // Lua passes the class table itself as argument 1, so a depth of exactly 1 means
                // no constructor arguments. A call with more arguments falls through to the
                // invalid-arguments error.
                if(XLua.LuaDLL.Lua.lua_gettop(L) == 1)
                {
                    
                    Zero.TelnoLio.Game.GameDefine __cl_gen_ret = new Zero.TelnoLio.Game.GameDefine();
                    // The translator wraps the new object for Lua, and returning 1 reports one
                    // result on the stack.
                    translator.Push(L, __cl_gen_ret);
                    return 1;
                }
                
            }
            catch(System.Exception __gen_e) {
                // Keeps a C# exception from crossing into native code by raising it as a Lua error
                // with the exception text. luaL_error does not return normally.
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + __gen_e);
            }
            return XLua.LuaDLL.Lua.luaL_error(L, "invalid arguments to Zero.TelnoLio.Game.GameDefine constructor!");
            
        }
        
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _g_get_LOAD_ASSETBUNDLE(System.IntPtr L)
        {
            try {
            
			    // The boolean is read at the moment Lua accesses the name, so the value Lua sees
			    // is always the field's current one.
			    XLua.LuaDLL.Lua.lua_pushboolean(L, Zero.TelnoLio.Game.GameDefine.LOAD_ASSETBUNDLE);
            } catch(System.Exception __gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + __gen_e);
            }
            // One value, the pushed boolean, is returned to Lua.
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _g_get_GAME_PUBLISH(System.IntPtr L)
        {
            try {
            
			    // Each boolean getter below follows the same pattern: read the static field, push
			    // it as a Lua boolean and report one result.
			    XLua.LuaDLL.Lua.lua_pushboolean(L, Zero.TelnoLio.Game.GameDefine.GAME_PUBLISH);
            } catch(System.Exception __gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + __gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _g_get_GAME_PUBLISH_NOTSHOWDEBUG(System.IntPtr L)
        {
            try {
            
			    XLua.LuaDLL.Lua.lua_pushboolean(L, Zero.TelnoLio.Game.GameDefine.GAME_PUBLISH_NOTSHOWDEBUG);
            } catch(System.Exception __gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + __gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _g_get_GAME_DEV_PUBLISH(System.IntPtr L)
        {
            try {
            
			    XLua.LuaDLL.Lua.lua_pushboolean(L, Zero.TelnoLio.Game.GameDefine.GAME_DEV_PUBLISH);
            } catch(System.Exception __gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + __gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _g_get_GAME_BETA_PUBLISH(System.IntPtr L)
        {
            try {
            
			    XLua.LuaDLL.Lua.lua_pushboolean(L, Zero.TelnoLio.Game.GameDefine.GAME_BETA_PUBLISH);
            } catch(System.Exception __gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + __gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _g_get_GAME_TEST_PUBLISH(System.IntPtr L)
        {
            try {
            
			    XLua.LuaDLL.Lua.lua_pushboolean(L, Zero.TelnoLio.Game.GameDefine.GAME_TEST_PUBLISH);
            } catch(System.Exception __gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + __gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _g_get_GAME_STABLE_PUBLISH(System.IntPtr L)
        {
            try {
            
			    XLua.LuaDLL.Lua.lua_pushboolean(L, Zero.TelnoLio.Game.GameDefine.GAME_STABLE_PUBLISH);
            } catch(System.Exception __gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + __gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _g_get_UNITY_5(System.IntPtr L)
        {
            try {
            
			    // Pushes the current UNITY_5 value as a Lua boolean.
			    XLua.LuaDLL.Lua.lua_pushboolean(L, Zero.TelnoLio.Game.GameDefine.UNITY_5);
            } catch(System.Exception __gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + __gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _g_get_UNITY_2017(System.IntPtr L)
        {
            try {
            
			    XLua.LuaDLL.Lua.lua_pushboolean(L, Zero.TelnoLio.Game.GameDefine.UNITY_2017);
            } catch(System.Exception __gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + __gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _g_get_UNITY_EDITOR(System.IntPtr L)
        {
            try {
            
			    XLua.LuaDLL.Lua.lua_pushboolean(L, Zero.TelnoLio.Game.GameDefine.UNITY_EDITOR);
            } catch(System.Exception __gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + __gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _g_get_UNITY_IPHONE(System.IntPtr L)
        {
            try {
            
			    XLua.LuaDLL.Lua.lua_pushboolean(L, Zero.TelnoLio.Game.GameDefine.UNITY_IPHONE);
            } catch(System.Exception __gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + __gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _g_get_UNITY_IOS(System.IntPtr L)
        {
            try {
            
			    XLua.LuaDLL.Lua.lua_pushboolean(L, Zero.TelnoLio.Game.GameDefine.UNITY_IOS);
            } catch(System.Exception __gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + __gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _g_get_UNITY_ANDROID(System.IntPtr L)
        {
            try {
            
			    XLua.LuaDLL.Lua.lua_pushboolean(L, Zero.TelnoLio.Game.GameDefine.UNITY_ANDROID);
            } catch(System.Exception __gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + __gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _g_get_MYDUCK(System.IntPtr L)
        {
            try {
            
			    // Pushes the current MYDUCK value as a Lua boolean.
			    XLua.LuaDLL.Lua.lua_pushboolean(L, Zero.TelnoLio.Game.GameDefine.MYDUCK);
            } catch(System.Exception __gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + __gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _g_get_UNITY_X64MODE(System.IntPtr L)
        {
            try {
            
			    // Pushes the current UNITY_X64MODE value as a Lua boolean.
			    XLua.LuaDLL.Lua.lua_pushboolean(L, Zero.TelnoLio.Game.GameDefine.UNITY_X64MODE);
            } catch(System.Exception __gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + __gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _g_get_MONO_VERSION(System.IntPtr L)
        {
            try {
            
			    // Strings go through lua_pushstring, which turns the C# string into a Lua string
			    // value.
			    XLua.LuaDLL.Lua.lua_pushstring(L, Zero.TelnoLio.Game.GameDefine.MONO_VERSION);
            } catch(System.Exception __gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + __gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _g_get_GAME_VERSION(System.IntPtr L)
        {
            try {
            
			    // The field is read on each access, so a value assigned through
			    // _s_set_GAME_VERSION is returned by the next read.
			    XLua.LuaDLL.Lua.lua_pushstring(L, Zero.TelnoLio.Game.GameDefine.GAME_VERSION);
            } catch(System.Exception __gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + __gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _s_set_GAME_VERSION(System.IntPtr L)
        {
            try {
                
			    // For a static setter the assigned value sits at stack index 1. Under the Lua C
			    // API, lua_tostring turns a Lua number into its string form, so
			    // GameDefine.GAME_VERSION = 3 stores "3". Types other than strings and numbers
			    // give no string.
			    Zero.TelnoLio.Game.GameDefine.GAME_VERSION = XLua.LuaDLL.Lua.lua_tostring(L, 1);
            } catch(System.Exception __gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + __gen_e);
            }
            // Returning 0 reports that no values are left for Lua, because an assignment produces
            // no result.
            return 0;
        }
        
		
		
		
		
    }
}
