/*
 * Gives Lua an IsNull check for plain and Unity objects.
 */
using UnityEngine;
using System;
using XLua;


[XLua.ReflectionUse]
[LuaCallCSharp(XLua.GenFlag.No)]
public static class SystemObjectExtention
{
    public static bool IsNull(this System.Object o)
    {
        return o == null;
    }
}

[XLua.ReflectionUse]
[LuaCallCSharp(XLua.GenFlag.No)]
public static class UnityEngineObjectExtention
{
    /// <summary>
    /// Unity's overloaded == makes a destroyed object count as null here.
    /// </summary>
    public static bool IsNull(this UnityEngine.Object o)
    {
        return o == null;
    }
}
