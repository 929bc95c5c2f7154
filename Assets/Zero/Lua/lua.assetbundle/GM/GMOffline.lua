-- GM.GMOffline: the Lua side of the GM panel's 单机模式 and 测试 items (MapCourse, MapController, UIManager).
-- It drives the client's own map, unit and UI classes; the game's item and view tables are absent,
-- so every unit is drawn with the placeholder model and every view is a placeholder.
local GameObject = CS.UnityEngine.GameObject
local Vector3 = CS.UnityEngine.Vector3
local SCVMgr = CS.MMO.SC.SCVMgr
local SCDefine = CS.MMO.SC.SCDefine
local MapItem = CS.Zero.TelnoLio.Game.MapItem
local MapData = CS.Zero.TelnoLio.Game.MapData
local GameCameraManager = CS.Zero.TelnoLio.Game.GameCameraManager

-- Zero/Duck/DuckCube in Settings/StrForCS.txt
local PlaceholderModel = 1001

MapCourse = MapCourse or {}
MapController = MapController or { roles = {}, monsters = {} }
UIManager = UIManager or { views = {} }

-- offline map id -> scene under Zero/Map
MapCourse.maps = { [12005] = "u_s1001" }

local function AddUnit(list, name, info)
    local mgr = SCVMgr.Instance
    local unit = mgr:GenSCV(SCDefine.ZealotType)
    unit.name = name .. "_" .. (#list + 1)
    unit.pos = Vector3(#list * 2, 0, 0)
    local ob = mgr:GenOB()
    ob.modelPath = PlaceholderModel
    unit:ReadyToWork(ob)
    info.unit = unit
    list[#list + 1] = info
    return unit
end

function MapCourse.MakeSureMainRoleExist(actTp)
    if MapController.mainRole == nil then
        MapController.mainRole = MapController.Offline_AddRole(actTp, 0, 0, 0, 0, 0, 1)
        -- the game camera follows the main role from above and behind, and the scenery streams in around it
        local camera = GameCameraManager.Instance
        camera:SetDefault(Vector3(0, 1, -1), 10, 45, 0, 0, 35)
        camera:SetCaster(MapController.mainRole.gameObject.transform, true)
        camera:ReSetToGameCamera()
    end
    return MapController.mainRole
end

function MapCourse.Offline_EnterScene(mapId)
    local scene = MapCourse.maps[mapId]
    if scene == nil then
        print("没有单机地图 " .. tostring(mapId))
        return
    end
    MapCourse.map = MapCourse.map or MapItem()
    local md = MapData()
    md.MapPath = "Zero/Map/Scene/" .. scene
    md.NavMeshPath = "Zero/Map/NavMesh/" .. scene .. "_nav"
    md.NavMeshLinkPath = "Zero/Map/NavMesh/" .. scene .. "_link"
    md.MinimapPath = "Zero/Map/Minimap/" .. scene .. "_minimap"
    md.CallBack = function() print("单机场景已进入 " .. mapId) end
    MapCourse.mapId = mapId
    MapCourse.map:StartLoad(md)
end

function MapCourse.CloseAllUI_ForCS()
    UIManager:CloseAll()
end

-- the equipment, wing and pet ids are kept on the role; their art is absent
function MapController.Offline_AddRole(actTp, weapon, cloth, weapon2, wing, pet, closeAI)
    return AddUnit(MapController.roles, "Role", { job = actTp, weapon = weapon, cloth = cloth, weapon2 = weapon2,
        wing = wing, pet = pet, closeAI = closeAI == 1 })
end

function MapController.Offline_AddMonster(rid)
    return AddUnit(MapController.monsters, "Monster", { rid = rid })
end

function MapController.Offline_AddBoss(rid)
    return AddUnit(MapController.monsters, "Boss", { rid = rid, boss = true })
end

-- a view is a named object with its name as text under the UI canvas
function UIManager:OpenView(viewClsName)
    local view = self.views[viewClsName]
    if view == nil or view:IsNull() then
        view = GameObject(viewClsName)
        view.transform:SetParent(GameObject.Find("URoot/Canvas").transform, false)
        view:AddComponent(typeof(CS.UnityEngine.UI.Text)).text = viewClsName
        self.views[viewClsName] = view
    end
    view:SetActive(true)
    return view
end

function UIManager:CloseAll()
    for _, view in pairs(self.views) do
        if not view:IsNull() then view:SetActive(false) end
    end
end

return MapCourse
