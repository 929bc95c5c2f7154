// Stand-in for XLua: a Lua table used from C#. Not XLua.
using System;
using System.Collections.Generic;
using K = KeraLua;

namespace XLua
{
    public partial class LuaTable : LuaBase
    {
        public LuaTable(int reference, LuaEnv luaenv) : base(reference, luaenv) { }

        // t[key] (metamethods included), converted to TValue: a delegate, LuaFunction, LuaTable or plain value; missing gives default.
        public TValue Get<TValue>(string key)
        {
            IntPtr L = luaEnv.L;
            var s = K.Lua.FromIntPtr(L);
            int top = s.GetTop();
            Push(L);
            luaEnv.translator.PushAny(L, key);
            luaEnv.translator.CallHelper(L, "get", 2, 1);
            var value = (TValue)luaEnv.translator.GetObject(L, -1, typeof(TValue));
            s.SetTop(top);
            return value;
        }

        public void Set<TKey, TValue>(TKey key, TValue value)
        {
            IntPtr L = luaEnv.L;
            Push(L);
            luaEnv.translator.PushAny(L, key);
            luaEnv.translator.PushAny(L, value);
            luaEnv.translator.CallHelper(L, "set", 3, 0);
        }

        // The keys convertible to T, read before the caller changes the table.
        public IEnumerable<T> GetKeys<T>()
        {
            IntPtr L = luaEnv.L;
            var s = K.Lua.FromIntPtr(L);
            var keys = new List<T>();
            Push(L);
            s.PushNil();
            while (s.Next(-2))
            {
                s.Pop(1);
                if (luaEnv.translator.GetObject(L, -1, typeof(object)) is T key) keys.Add(key);
            }
            s.Pop(1);
            return keys;
        }

        public override string ToString() => "table :" + luaReference;
    }
}
