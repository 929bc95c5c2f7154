/*
 * Opens a UI view named by mCurArgs[1]. It calls the Lua UIManager.OpenView with the manager table
 * as the first argument, as a method-style call.
 */
using Zero.ZeroXLua.GAME;
using Zero.ZeroXLua;
using XLua;
using MMO;
using UnityEngine;

partial class GMPanel
{
    private void AddGMItems_Test()
    {
        AddItem("测试/打开面板", OpenPanel, "OpenPanel CloudBuyMainView");
    }

    private void OpenPanel()
    {
        string viewClsName = mCurArgs[1];

        LuaTable luaG = MMO.LuaModule.CurEnvGlobal();
        LuaTable uiManager = luaG.Get<LuaTable>("UIManager");
        LuaFunction openView = uiManager.Get<LuaFunction>("OpenView");
        openView.Call(uiManager, viewClsName);
        SetCurResult("OK");
    }
}
