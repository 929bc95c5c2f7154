/*
 * Registers the offline-mode menu entries and runs them by calling Lua functions through xLua.
 * Each entry pairs a callback with a default command line, which the panel splits into mCurArgs.
 * The callback converts those arguments to ints and forwards them to functions fetched from the
 * MapCourse or MapController Lua tables. AddRoleOnGUI is attached to the first role entry and
 * instead builds that command line from toolbar and toggle choices, so pressing execute afterwards
 * sends the assembled values to AddRole.
 */
using MMO;
using System;
using UnityEngine;
using XLua;

partial class GMPanel
{
    private void AddGMItems_Offline()
    {
        // Menu paths are split on '/' into nested nodes. The last segment becomes the button name,
        // and the third argument becomes the text placed in the input box.
        AddItem("单机模式/进入场景", EnterOfflineScene, "EnterOfflineScene 12005");

        AddItem("单机模式/添加角色/傻瓜试", AddRole, "AddRole 1 10100101 10200101 10300101 9004 10", AddRoleOnGUI);
        AddItem("单机模式/添加角色/自定义", AddRole, "AddRole 1 10100101 10200101 10300101 9004 10");
        AddItem("单机模式/添加角色/预定义/战士/默认", AddRole, "AddRole 1 10100101 10200101 10300101");
        AddItem("单机模式/添加角色/预定义/战士/默认+翅膀", AddRole, "AddRole 1 10100101 10200101 10300101 9004");
        AddItem("单机模式/添加角色/预定义/战士/默认+翅膀+宠 ", AddRole, "AddRole 1 10100101 10200101 10300101 9004 10");
        AddItem("单机模式/添加角色/预定义/战士/盛夏", AddRole, "AddRole 1 10100201 10200201 10300201");
        AddItem("单机模式/添加角色/预定义/战士/盛夏+翅膀", AddRole, "AddRole 1 10100201 10200201 10300201 9004");
        AddItem("单机模式/添加角色/预定义/战士/盛夏+翅膀+宠 ", AddRole, "AddRole 1 10100201 10200201 10300201 9004 10");
        AddItem("单机模式/添加角色/预定义/战士/旧日", AddRole, "AddRole 1 10100301 10200301 10300301");
        AddItem("单机模式/添加角色/预定义/战士/旧日+翅膀", AddRole, "AddRole 1 10100301 10200301 10300301 9004");
        AddItem("单机模式/添加角色/预定义/战士/旧日+翅膀+宠 ", AddRole, "AddRole 1 10100301 10200301 10300301 9004 10");

        AddItem("单机模式/添加角色/预定义/法师/默认", AddRole, "AddRole 2 20100101 20200101 20300101");
        AddItem("单机模式/添加角色/预定义/法师/默认+翅膀", AddRole, "AddRole 2 20100101 20200101 20300101 9004");
        AddItem("单机模式/添加角色/预定义/法师/默认+翅膀+宠 ", AddRole, "AddRole 2 20100101 20200101 20300101 9004 9");
        AddItem("单机模式/添加角色/预定义/法师/盛夏", AddRole, "AddRole 2 20100201 20200201 20300201");
        AddItem("单机模式/添加角色/预定义/法师/盛夏+翅膀", AddRole, "AddRole 2 20100201 20200201 20300201 9004");
        AddItem("单机模式/添加角色/预定义/法师/盛夏+翅膀+宠 ", AddRole, "AddRole 2 20100201 20200201 20300201 9004 9");
        AddItem("单机模式/添加角色/预定义/法师/旧日", AddRole, "AddRole 2 20100301 20200301 20300301");
        AddItem("单机模式/添加角色/预定义/法师/旧日+翅膀", AddRole, "AddRole 2 20100301 20200301 20300301 9004");
        AddItem("单机模式/添加角色/预定义/法师/旧日+翅膀+宠 ", AddRole, "AddRole 2 20100301 20200301 20300301 9004 6");

        AddItem("单机模式/添加角色/预定义/牧师/默认", AddRole, "AddRole 3 30100101 30200101 30300101");
        AddItem("单机模式/添加角色/预定义/牧师/默认+翅膀", AddRole, "AddRole 3 30100101 30200101 30300101 9004");
        AddItem("单机模式/添加角色/预定义/牧师/默认+翅膀+宠 ", AddRole, "AddRole 3 30100101 30200101 30300101 9004 6");
        AddItem("单机模式/添加角色/预定义/牧师/盛夏", AddRole, "AddRole 3 30100201 30200201 30300201");
        AddItem("单机模式/添加角色/预定义/牧师/盛夏+翅膀", AddRole, "AddRole 3 30100201 30200201 30300201 9004");
        AddItem("单机模式/添加角色/预定义/牧师/盛夏+翅膀+宠 ", AddRole, "AddRole 3 30100201 30200201 30300201 9004 6");
        AddItem("单机模式/添加角色/预定义/牧师/旧日", AddRole, "AddRole 3 30100301 30200301 30300301");
        AddItem("单机模式/添加角色/预定义/牧师/旧日+翅膀", AddRole, "AddRole 3 30100301 30200301 30300301 9004");
        AddItem("单机模式/添加角色/预定义/牧师/旧日+翅膀+宠 ", AddRole, "AddRole 3 30100301 30200301 30300301 9004 6");

        AddItem("单机模式/添加虎兽（小怪）", AddMonster, "AddMonster 0");
        AddItem("单机模式/添加释帝（Boss）", AddBoss, "AddBoss 0");
    }

    void EnterOfflineScene()
    {
        // There are three Lua calls in a fixed order. First the main role is made sure to exist,
        // then the map whose ID is mCurArgs[1] (12005 in the default input) is entered, then all
        // UI is closed.
        LuaFunction makeSureMainRoleExist = mMapCourse.Get<LuaFunction>("MakeSureMainRoleExist");
        makeSureMainRoleExist.Call(1);

        LuaFunction offline_EnterScene = mMapCourse.Get<LuaFunction>("Offline_EnterScene");
        int mapID = Convert.ToInt32(mCurArgs[1]);
        offline_EnterScene.Call(mapID);

        LuaFunction closeAllUI = mMapCourse.Get<LuaFunction>("CloseAllUI_ForCS");
        closeAllUI.Call();
    }

    void AddRole()
    {
        LuaTable mapController = mLuaG.Get<LuaTable>("MapController");

        // Only the job argument is required, and every later position defaults to 0 when the
        // command line is shorter. For example, 'AddRole 1 10100101 10200101 10300101' sends
        // wingID, petID and closeAI as 0.
        int actTp = Convert.ToInt32(mCurArgs[1]);
        int weaponID = mCurArgs.Length > 2 ? Convert.ToInt32(mCurArgs[2]) : 0;
        int clothID = mCurArgs.Length > 3 ? Convert.ToInt32(mCurArgs[3]) : 0;
        int weaponID2 = mCurArgs.Length > 4 ? Convert.ToInt32(mCurArgs[4]) : 0;
        int wingID = mCurArgs.Length > 5 ? Convert.ToInt32(mCurArgs[5]) : 0;
        int petID = mCurArgs.Length > 6 ? Convert.ToInt32(mCurArgs[6]) : 0;
        int closeAI = mCurArgs.Length > 7 ? Convert.ToInt32(mCurArgs[7]) : 0;

        LuaFunction offline_AddRole = mapController.Get<LuaFunction>("Offline_AddRole");

        // All seven values are passed by position, so the order of the command-line fields fixes
        // the order the Lua function receives them in.
        offline_AddRole.Call(actTp, weaponID, clothID, weaponID2, wingID, petID, closeAI);
    }

    /// <summary>
    /// Runs on every GUI frame while this item is current, drawn in place of the item list. It
    /// rewrites mCurInput from the selections, so the text box always shows the command that
    /// execute will run.
    /// </summary>
    void AddRoleOnGUI()
    {
        GUILayout.BeginHorizontal();
        mJobSelected = GUILayout.Toolbar(mJobSelected, mJobTexts);
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        mClothSelected = GUILayout.Toolbar(mClothSelected, mClothTexts);
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        mWithWing = GUILayout.Toggle(mWithWing, "翅膀");
        mWithPet = GUILayout.Toggle(mWithPet, "宠物");
        mCloseAI = GUILayout.Toggle(mCloseAI, "关 AI");
        GUILayout.EndHorizontal();

        // Toolbar indexes are 0-based, while job and cloth codes start at 1.
        int job = mJobSelected + 1;
        int cloth = mClothSelected + 1;

        // IDs are built as (job*100 + part)*100000 + cloth*100 + 1, with part 1, 2 and 3 for the
        // three slots. For job 2 and cloth 3 this gives 20100301, 20200301 and 20300301, matching
        // the predefined entries above.
        int weaponID = (job * 100 + 1) * 100000 + (cloth * 100 + 1);
        int clothID = (job * 100 + 2) * 100000 + (cloth * 100 + 1);
        int weaponID2 = (job * 100 + 3) * 100000 + (cloth * 100 + 1);

        mCurInput = "AddRole " + job + " " + weaponID + " " + clothID + " " + weaponID2;
        // The wing and pet fields are always written, as 0 when off, so the AI flag stays at index
        // 7 where AddRole reads it.
        mCurInput = mCurInput + " " + (mWithWing ? "9004" : "0");
        if (mWithPet)
        {
            // Each job gets one fixed pet value, 10, 9 or 6 for jobs 1 to 3, which AddRole passes
            // on as petID.
            if (job == 1) mCurInput += " 10";
            else if (job == 2) mCurInput += " 9";
            else if (job == 3) mCurInput += " 6";
        }
        else
        {
            mCurInput += " 0";
        }
        mCurInput += mCloseAI ? " 1" : " 0";
    }

    void AddMonster()
    {
        // Monster and boss spawns both take one int from mCurArgs[1] (0 in the defaults). They
        // differ only in which MapController function is called.
        LuaTable mapController = mLuaG.Get<LuaTable>("MapController");
        int rid = Convert.ToInt32(mCurArgs[1]);
        mapController.Get<LuaFunction>("Offline_AddMonster").Call(rid);
    }

    void AddBoss()
    {
        LuaTable mapController = mLuaG.Get<LuaTable>("MapController");
        int rid = Convert.ToInt32(mCurArgs[1]);
        mapController.Get<LuaFunction>("Offline_AddBoss").Call(rid);
    }
}
