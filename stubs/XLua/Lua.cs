// Stand-in for XLua's native API (XLua.LuaDLL) over KeraLua's Lua 5.4: only the calls the project makes. Not XLua.
using System;
using System.Runtime.InteropServices;
using System.Text;
using K = KeraLua;

namespace XLua.LuaDLL
{
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate int lua_CSFunction(IntPtr L);

    public static partial class Lua
    {
        internal static K.Lua S(IntPtr L) => K.Lua.FromIntPtr(L);

        // Does not longjmp: pushes the message and flags it; the trampoline returns it to a Lua wrapper that raises it.
        public static int luaL_error(IntPtr L, string message)
        {
            ObjectTranslator.ErrorRaised = true;
            lua_pushstring(L, message);
            return 1;
        }

        public static int lua_gettop(IntPtr L) => S(L).GetTop();
        public static void lua_pushboolean(IntPtr L, bool b) => S(L).PushBoolean(b);
        public static bool lua_toboolean(IntPtr L, int index) => S(L).ToBoolean(index);
        public static void xlua_pushinteger(IntPtr L, int n) => S(L).PushInteger(n);
        public static int xlua_tointeger(IntPtr L, int index) => (int)S(L).ToInteger(index);
        public static void lua_pushstring(IntPtr L, string s) => lua_pushstring(L, s == null ? null : Encoding.UTF8.GetBytes(s));

        public static void lua_pushstring(IntPtr L, byte[] bytes)
        {
            if (bytes == null) S(L).PushNil(); else S(L).PushBuffer(bytes);
        }

        public static string lua_tostring(IntPtr L, int index)
        {
            var t = S(L).Type(index);
            return t == K.LuaType.String || t == K.LuaType.Number ? Encoding.UTF8.GetString(S(L).ToBuffer(index, false)) : null;
        }

        public static byte[] lua_tobytes(IntPtr L, int index) => S(L).Type(index) == K.LuaType.String ? S(L).ToBuffer(index, false) : null;

        // The native cjson and pbc libraries are not in KeraLua: managed cjson, and pbc as a plain empty module (no Lua code uses it).
        public static int luaopen_cjson(IntPtr L) => Cjson.Open(L, false);
        public static int luaopen_cjson_safe(IntPtr L) => Cjson.Open(L, true);

        public static int luaopen_protobuf_c(IntPtr L)
        {
            S(L).NewTable();
            return 1;
        }
    }
}
