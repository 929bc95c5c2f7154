namespace XLua.CSObjectWrap
{
    using System;
    using XLua;

    /// <summary>
    /// Registers the generated wraps with every new LuaEnv. A wrapped class is bound the first time
    /// Lua uses it; classes without a wrap are bound by reflection.
    /// </summary>
    public class XLua_Gen_Initer_Register__
    {
        static void wrapInit0(LuaEnv luaenv, ObjectTranslator translator)
        {
            translator.DelayWrapLoader(typeof(global::MMO.SC.SCDefine), MMOSCSCDefineWrap.__Register);
            translator.DelayWrapLoader(typeof(Zero.Plugins.Common.DriverCommPaths), ZeroPluginsCommonDriverCommPathsWrap.__Register);
            translator.DelayWrapLoader(typeof(Zero.Plugins.Common.DriverConfig), ZeroPluginsCommonDriverConfigWrap.__Register);
            translator.DelayWrapLoader(typeof(Zero.Plugins.Common.UrlList), ZeroPluginsCommonUrlListWrap.__Register);
            translator.DelayWrapLoader(typeof(Zero.TelnoLio.Game.GameCommPaths), ZeroTelnoLioGameGameCommPathsWrap.__Register);
            translator.DelayWrapLoader(typeof(Zero.TelnoLio.Game.GameDefine), ZeroTelnoLioGameGameDefineWrap.__Register);
        }

        static void Init(LuaEnv luaenv, ObjectTranslator translator)
        {
            wrapInit0(luaenv, translator);
        }

        static XLua_Gen_Initer_Register__()
        {
            XLua.LuaEnv.AddIniter(Init);
        }
    }
}
