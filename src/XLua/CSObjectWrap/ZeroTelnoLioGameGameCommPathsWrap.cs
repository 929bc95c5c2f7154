/*
 * Exposes the static members of Zero.TelnoLio.Game.GameCommPaths to Lua as plain values stored in
 * the class table. __Register finds the translator for the Lua state and registers an instance
 * side with no members. It then opens the class table, stores eighteen named values in it and
 * closes it. Each value is read once, while __Register runs, so Lua sees what the fields held at
 * that moment. __CreateInstance is passed in as the constructor that Lua calls.
 */
namespace XLua.CSObjectWrap
{
    using Utils = XLua.Utils;
    
    
    public class ZeroTelnoLioGameGameCommPathsWrap
    {
        public static void __Register(System.IntPtr L)
        {
			ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			System.Type type = typeof(Zero.TelnoLio.Game.GameCommPaths);
			// All member counts are zero and the handlers passed to EndObjectRegister are null, so
			// GameCommPaths objects expose no instance methods or properties to Lua.
			Utils.BeginObjectRegister(type, L, translator, 0, 0, 0, 0, -1);
			
			Utils.EndObjectRegister(type, L, translator, null, null, null, null, null);

            // RegisterObject calls must stay between this call and EndClassRegister, which
            // finishes the class table.
            Utils.BeginClassRegister(type, L, __CreateInstance, 19, 0, 0);
			// The field is read now and its value is stored under this name. Reassigning the C#
			// field later does not change this Lua entry.
			Utils.RegisterObject(L, translator, Utils.CLS_IDX, "FontFilePath", Zero.TelnoLio.Game.GameCommPaths.FontFilePath);
			Utils.RegisterObject(L, translator, Utils.CLS_IDX, "FirstLoadViewFilePath", Zero.TelnoLio.Game.GameCommPaths.FirstLoadViewFilePath);
			Utils.RegisterObject(L, translator, Utils.CLS_IDX, "LuaListFilePath", Zero.TelnoLio.Game.GameCommPaths.LuaListFilePath);
			Utils.RegisterObject(L, translator, Utils.CLS_IDX, "LuaListFileXPath", Zero.TelnoLio.Game.GameCommPaths.LuaListFileXPath);
			Utils.RegisterObject(L, translator, Utils.CLS_IDX, "FontFileResPath", Zero.TelnoLio.Game.GameCommPaths.FontFileResPath);
			Utils.RegisterObject(L, translator, Utils.CLS_IDX, "FirstLoadViewFileResPath", Zero.TelnoLio.Game.GameCommPaths.FirstLoadViewFileResPath);
			Utils.RegisterObject(L, translator, Utils.CLS_IDX, "ABDepListFileResPath", Zero.TelnoLio.Game.GameCommPaths.ABDepListFileResPath);
			Utils.RegisterObject(L, translator, Utils.CLS_IDX, "ShaderListFileResPath", Zero.TelnoLio.Game.GameCommPaths.ShaderListFileResPath);
			Utils.RegisterObject(L, translator, Utils.CLS_IDX, "LuaListPrePath", Zero.TelnoLio.Game.GameCommPaths.LuaListPrePath);
			Utils.RegisterObject(L, translator, Utils.CLS_IDX, "LuaListFileResPath", Zero.TelnoLio.Game.GameCommPaths.LuaListFileResPath);
			Utils.RegisterObject(L, translator, Utils.CLS_IDX, "LuaListFileXResPath", Zero.TelnoLio.Game.GameCommPaths.LuaListFileXResPath);
			Utils.RegisterObject(L, translator, Utils.CLS_IDX, "PBListPrePath", Zero.TelnoLio.Game.GameCommPaths.PBListPrePath);
			Utils.RegisterObject(L, translator, Utils.CLS_IDX, "PBListFileResPath", Zero.TelnoLio.Game.GameCommPaths.PBListFileResPath);
			Utils.RegisterObject(L, translator, Utils.CLS_IDX, "LoadingTipsDataFileResPath", Zero.TelnoLio.Game.GameCommPaths.LoadingTipsDataFileResPath);
			Utils.RegisterObject(L, translator, Utils.CLS_IDX, "LuaFilePrePath", Zero.TelnoLio.Game.GameCommPaths.LuaFilePrePath);
			Utils.RegisterObject(L, translator, Utils.CLS_IDX, "LuaDEFileKey", Zero.TelnoLio.Game.GameCommPaths.LuaDEFileKey);
			Utils.RegisterObject(L, translator, Utils.CLS_IDX, "PBFilePrePath", Zero.TelnoLio.Game.GameCommPaths.PBFilePrePath);
			Utils.RegisterObject(L, translator, Utils.CLS_IDX, "PBDEFileKey", Zero.TelnoLio.Game.GameCommPaths.PBDEFileKey);
            Utils.EndClassRegister(type, L, translator);
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int __CreateInstance(System.IntPtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // Lua passes the class table as the first argument, so a stack depth of exactly 1
                // means the call had no constructor arguments. Any extra argument falls through to
                // the error below.
                if(XLua.LuaDLL.Lua.lua_gettop(L) == 1)
                {
                    
                    Zero.TelnoLio.Game.GameCommPaths __cl_gen_ret = new Zero.TelnoLio.Game.GameCommPaths();
                    translator.Push(L, __cl_gen_ret);
                    return 1;
                }
                
            }
            catch(System.Exception __gen_e) {
                // Turns a C# exception into a Lua error carrying the exception text; luaL_error
                // raises the error instead of returning normally.
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + __gen_e);
            }
            return XLua.LuaDLL.Lua.luaL_error(L, "invalid arguments to Zero.TelnoLio.Game.GameCommPaths constructor!");
            
        }
        
		
		
		
		
    }
}
