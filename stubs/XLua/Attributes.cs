// Stand-in for XLua: the marker attributes and GenFlag the project uses. Not XLua.
using System;

namespace XLua
{
    public enum GenFlag { No = 0 }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
    public partial class LuaCallCSharpAttribute : Attribute
    {
        /// <summary>
        /// The flag is dropped here, while XLua keeps it and exposes it as the attribute's Flag
        /// property.
        /// </summary>
        public LuaCallCSharpAttribute(GenFlag flag = GenFlag.No) { }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
    public partial class CSharpCallLuaAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
    public partial class ReflectionUseAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Method)]
    public partial class MonoPInvokeCallbackAttribute : Attribute
    {
        public MonoPInvokeCallbackAttribute(Type type) { }
    }
}
