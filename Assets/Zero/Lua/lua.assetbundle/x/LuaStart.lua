-- x.LuaStart: the client's Lua entry. LuaModule binds the frame functions and calls StartGame, ExitGame and DestroyGame.
local cjson = require "cjson"
require "GM.GMOffline"
local GameLoadingView = CS.Zero.TelnoLio.UI.GameLoadingView
local GameLoadingTaskType = CS.Zero.Plugins.Base.GameLoadingTaskType
local NativeProxy = CS.Zero.TelnoLio.Game.NativeProxy

local StateFlagUtil = CS.MMO.SC.Flag.StateFlagUtil

GameTime = { time = 0, frames = 0 }

-- the units' animator states by id; Init turns the names into the animator's hashes
UnitStates = StateFlagUtil.Init({ Stand = 1, Run = 2, Ride = 3, Attack = 4 })
StateFlagUtil.StandID = UnitStates.Stand
StateFlagUtil.CityStandID = UnitStates.Stand
StateFlagUtil.RideID = UnitStates.Ride

function Update(time, unscaledTime, deltaTime, unscaledDeltaTime)
    GameTime.time = time
    GameTime.frames = GameTime.frames + 1
end

function FixedUpdate(fixedDeltaTime)
end

function LateUpdate()
end

function OnApplicationFocusProc(focus)
    print("OnApplicationFocusProc " .. tostring(focus))
end

function OnApplicationPauseProc(pause)
    print("OnApplicationPauseProc " .. tostring(pause))
end

-- the device's calls come as JSON: {"func": name, ...}
NativeInterface = {}
function NativeInterface.HandleNativeCall(json)
    local call = cjson.decode(json)
    NativeInterface.lastCall = call
    print("HandleNativeCall " .. tostring(call and call.func))
end

function StartGame()
    GameLoadingView.Instance:SetTaskProg(GameLoadingTaskType.GameInit, 1)
    CS.DebugMgr.Init()
    print("StartGame")
end

function ExitGame()
    NativeProxy.Instance:showConfirm("提示", "确定退出游戏吗?", "确定", "取消", function()
        NativeProxy.Instance:exit()
    end, nil)
end

function DestroyGame()
    print("DestroyGame")
end
