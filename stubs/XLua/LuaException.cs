// Stand-in for XLua: the exception thrown when Lua code called from C# fails. Not XLua.
using System;

namespace XLua
{
    public partial class LuaException : Exception
    {
        public LuaException(string message) : base(message) { }
    }
}
