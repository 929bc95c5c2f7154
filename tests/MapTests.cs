/*
 * Loads the u_s1001 test map through MapItem and checks what it brings. That covers an additive
 * scene with hidden obstacles, a minimap, and screen and ray conversions. It also covers nav mesh
 * data and links handed to the path finder, and scenery blocks streamed in around the camera
 * caster. U1001 builds the map data, and Load starts it and steps up to 20 frames until Done.
 * Dispose must undo all of it.
 */
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using MMO.Game.PathFinder;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using Xunit;
using Zero.TelnoLio.Game;
using Zero.Plugins.Utils;

namespace TelnoLio.Tests
{
    public class MapTests : TestScene
    {
        static MapData U1001(System.Action cb)
        {
            return new MapData
            {
                MapPath = "Zero/Map/Scene/u_s1001",
                NavMeshPath = "Zero/Map/NavMesh/u_s1001_nav",
                NavMeshLinkPath = "Zero/Map/NavMesh/u_s1001_link",
                MinimapPath = "Zero/Map/Minimap/u_s1001_minimap",
                CallBack = cb,
            };
        }

        static MapItem Load(System.Action cb)
        {
            var map = new MapItem();
            map.StartLoad(U1001(cb));
            // The bound makes a map that never finishes fail the asserts instead of hanging the
            // run.
            for (int i = 0; i < 20 && !map.Done; i++) Host.Frame();
            return map;
        }

        [Fact]
        public void MapLoadsAdditivelyWithItsMinimapAndHiddenObstaclesAndCallsBack()
        {
            int called = 0;
            var map = Load(() => called++);

            Assert.Equal(1, called);
            // The two scenes are the test scene and u_s1001, loaded additively and made active.
            Assert.Equal(2, SceneManager.sceneCount);
            var scene = SceneManager.GetActiveScene();
            Assert.Equal("u_s1001", scene.name);
            var door = scene.GetRootGameObjects().First(g => g.name == "Obstacles").transform.Find("door1").gameObject;
            Assert.False(door.activeSelf);
            // Obstacles start inactive, and SetObstacleState returns true for a known name and
            // shows it.
            Assert.True(map.SetObstacleState("door1", true) && door.activeSelf);
            Assert.NotNull(GameObject.Find("DynamicLoadMgr").GetComponent<DynamicLoadMgr>());
            // Ground point (15,0,5) maps to (50,50), the centre of a 100 by 100 screen, and the
            // ray from that pixel lands back on it.
            Assert.Equal(new Vector2(50, 50), map.GetOnScreenPos(new Vector3(15, 0, 5), 100, 100));
            Assert.True(map.RayFromMatrix4x4(50, 50, 100, 100, out var ground) && ground == new Vector3(15, 0, 5));

            // another map, then this one again before the other has loaded: the shown scene stays, the other goes
            string other = Path.Combine(FileUtils.resRoot, "Zero/Map/Scene/u_s1002.assetbundle/u_s1002.unity");
            Directory.CreateDirectory(Path.GetDirectoryName(other));
            // A copy of u_s1001 under resRoot gives a second map that can be superseded.
            File.Copy(Path.Combine(Application.streamingAssetsPath, "Zero/Map/Scene/u_s1001.assetbundle/u_s1001.unity"), other);
            map.StartLoad(new MapData { MapPath = "Zero/Map/Scene/u_s1002" });
            // The count reaches 2 only through this second U1001 load, since the u_s1002 data has
            // no callback.
            map.StartLoad(U1001(() => called++));
            for (int i = 0; i < 40 && !map.Done; i++) Host.Frame();
            Host.Frames(5);
            Assert.Equal(2, called);
            Assert.Equal(2, SceneManager.sceneCount);

            map.Dispose();
            // The unloaded scene leaves sceneCount one frame later.
            Host.Frame();
            Assert.Equal(1, SceneManager.sceneCount);
        }

        [Fact]
        public void NavMeshAndTheLinkReadFromJsonReachThePathFinder()
        {
            var map = Load(null);

            // a map with no callback finishes too
            Assert.True(map.Done);
            Assert.Single(NavMesh.datas);
            var link = Assert.Single(NavMesh.links);
            // The single link joins (9,0,5) and (21,0,5), read from the link JSON.
            Assert.True(link.start == new Vector3(9, 0, 5) && link.end == new Vector3(21, 0, 5));

            map.Dispose();
            Assert.Empty(NavMesh.datas);
            Assert.Empty(NavMesh.links);
        }

        [Fact]
        public void SceneryStreamsInTheBlockNearTheCasterOnly()
        {
            // a copy of the scene under resRoot whose near block also names a prefab that is not there
            // and one whose bundle holds no GameObject
            string scene = "Zero/Map/Scene/u_s1001.assetbundle/u_s1001.unity";
            var doc = JsonNode.Parse(File.ReadAllText(Path.Combine(Application.streamingAssetsPath, scene)));
            // The path leads to the ObjDatas array of the second root's first child's second
            // component. Both new entries go to its front, ahead of the real objects.
            var objs = doc[1]["children"][0]["components"][1]["ObjDatas"].AsArray();
            objs.Insert(0, JsonNode.Parse("{ \"prefabName\": \"block_missing\", \"areaName\": \"Area\", \"goName\": \"Lost1\" }"));
            objs.Insert(0, JsonNode.Parse("{ \"prefabName\": \"block_note\", \"areaName\": \"Area\", \"goName\": \"Note1\" }"));
            string note = Path.Combine(FileUtils.resRoot, "Zero/Map/Prefab/u_s1001/block_note.assetbundle/block_note.txt");
            Directory.CreateDirectory(Path.GetDirectoryName(note));
            File.WriteAllText(note, "not a prefab");
            Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(FileUtils.resRoot, scene)));
            File.WriteAllText(Path.Combine(FileUtils.resRoot, scene), doc.ToJsonString());

            var player = new GameObject("Player");
            // The player stands at the origin as caster, so only block_a, near it, should stream
            // in.
            GameCameraManager.Instance.SetCaster(player.transform, true);
            Load(null);
            Host.Frames(20);

            var loaded = GameObject.Find("DynamicLoadMgr/LoadedPrefabs").transform;
            var tree = loaded.Find("block_a(Clone)/Area/Tree1").gameObject;
            // activated behind the objects whose prefab failed to load, with its lightmap 0
            Assert.True(tree.activeSelf && loaded.Find("block_a(Clone)/Area/Rock1").gameObject.activeSelf);
            // Streamed objects get lightmap index 0 and the layer Layer_CullLv3_L.
            Assert.Equal(0, tree.GetComponent<MeshRenderer>().lightmapIndex);
            Assert.Equal(LayerType.Layer_CullLv3_L, tree.layer);
            Assert.Null(loaded.Find("block_b(Clone)"));

            // Moving the caster to (300,0,300) brings block_b in.
            player.transform.position = new Vector3(300, 0, 300);
            Host.Frames(10);
            Assert.True(loaded.Find("block_b(Clone)/Area/House1").gameObject.activeSelf);
        }
    }
}
