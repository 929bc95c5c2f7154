// Stand-in for XLua: a Lua function callable from C#. Not XLua.
using System;
using System.Collections.Generic;

namespace XLua
{
    public partial class LuaFunction : LuaBase
    {
        // its delegates, one per type (they keep it alive)
        internal readonly Dictionary<Type, Delegate> delegates = new Dictionary<Type, Delegate>();

        public LuaFunction(int reference, LuaEnv luaenv) : base(reference, luaenv) { }

        // Results: null when there are none; integers as long, other numbers as double. Lua errors throw LuaException.
        public object[] Call(params object[] args) => luaEnv.translator.Call(this, args ?? new object[0]);

        internal object CallForDelegate(Type returnType, object[] args)
        {
            var results = Call(args);
            return ObjectTranslator.ConvertTo(results == null ? null : results[0], returnType);
        }

        public override string ToString() => "function :" + luaReference;
    }
}
