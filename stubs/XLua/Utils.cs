// Stand-in for XLua's Utils: the registration calls the generated wraps make. Not XLua.
using System;
using XLua.LuaDLL;
using K = KeraLua;
using LuaAPI = XLua.LuaDLL.Lua;

namespace XLua
{
    public static partial class Utils
    {
        public const int METHOD_IDX = -3, GETTER_IDX = -2, SETTER_IDX = -1;
        public const int CLS_IDX = -4, CLS_GETTER_IDX = -2, CLS_SETTER_IDX = -1;

        // Pushes the object metatable, then the method, getter and setter tables.
        public static void BeginObjectRegister(Type type, IntPtr L, ObjectTranslator translator, int meta_count, int method_count, int getter_count, int setter_count, int type_id = -1)
        {
            var s = LuaAPI.S(L);
            s.CheckStack(8);
            for (int i = 0; i < 4; i++) s.NewTable();
        }

        // __index: methods, then getter(obj), then reflection; __newindex: setter(obj, v), then reflection. Pops the 4 tables.
        public static void EndObjectRegister(Type type, IntPtr L, ObjectTranslator translator, lua_CSFunction csIndexer, lua_CSFunction csNewIndexer, Type base_type, lua_CSFunction arrayIndexer, lua_CSFunction arrayNewIndexer)
        {
            var s = LuaAPI.S(L);
            s.PushCopy(-4);
            IntPtr table = s.ToPointer(-1);
            translator.AddMeta(type, table, s.Ref(K.LuaRegistry.Index));
            translator.CallHelper(L, "objmeta", 4, 0);
        }

        // Pushes the class table (with UnderlyingSystemType), its metatable (__call = creator), the static getter and setter tables.
        public static void BeginClassRegister(Type type, IntPtr L, lua_CSFunction creator, int class_field_count, int static_getter_count, int static_setter_count)
        {
            var translator = ObjectTranslatorPool.Instance.Find(L);
            var s = LuaAPI.S(L);
            s.CheckStack(8);
            s.NewTable();
            LuaAPI.lua_pushstring(L, "UnderlyingSystemType");
            translator.PushAny(L, type);
            s.RawSet(-3);
            s.NewTable();
            if (creator != null)
            {
                LuaAPI.lua_pushstring(L, "__call");
                translator.PushFunction(L, creator);
                s.RawSet(-3);
            }
            s.NewTable();
            s.NewTable();
        }

        // __index: getter(), then reflection; __newindex: setter(v), then reflection. Places the class at CS.<full name>; pops the 4 tables.
        public static void EndClassRegister(Type type, IntPtr L, ObjectTranslator translator)
        {
            LuaAPI.lua_pushstring(L, type.IsGenericType || type.FullName == null ? null : type.FullName);
            translator.CallHelper(L, "clsmeta", 5, 0);
        }

        public static void RegisterFunc(IntPtr L, int idx, string name, lua_CSFunction func)
        {
            LuaAPI.lua_pushstring(L, name);
            ObjectTranslatorPool.Instance.Find(L).PushFunction(L, func);
            LuaAPI.S(L).RawSet(idx - 2);
        }

        public static void RegisterObject(IntPtr L, ObjectTranslator translator, int idx, string name, object obj)
        {
            LuaAPI.lua_pushstring(L, name);
            translator.PushAny(L, obj);
            LuaAPI.S(L).RawSet(idx - 2);
        }
    }
}
