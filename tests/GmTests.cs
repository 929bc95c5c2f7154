/*
 * Drives the GM debug panel as a desktop user would: it presses keys through Input, clicks
 * labelled items through the stub GUI, and reads the drawn lines back. The constructor forces a
 * desktop platform, initialises DebugMgr and runs one frame. Dispose restores the platform flag
 * and the target frame rate that one fact changes. Later facts call StartClient first so that
 * offline items can run through Lua.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace TelnoLio.Tests
{
    public class GmTests : TestScene
    {
        /// <summary>
        /// These are captured before the constructor body changes them, so Dispose can restore them
        /// for later test classes.
        /// </summary>
        readonly bool _mobile = Application.isMobilePlatform;
        readonly int _frameRate = Application.targetFrameRate;

        public GmTests()
        {
            // the keys work on desktop
            Application.isMobilePlatform = false;
            DebugMgr.Init();
            Host.Frame();
        }

        public override void Dispose()
        {
            Application.isMobilePlatform = _mobile;
            Application.targetFrameRate = _frameRate;
            base.Dispose();
        }

        // a click is seen in the next frame; its result is drawn in the one after
        static void Click(string label)
        {
            GUI.Click(label);
            // Two frames per click follow the rule above. With fewer frames, Shows would read the
            // screen before the result is drawn.
            Host.Frames(2);
        }

        static bool Shows(string text) { return GUI.Screen().Any(l => l.Contains(text)); }

        static void OpenPanel()
        {
            Input.Press(KeyCode.PageUp);
            // Three frames let the key press open the panel and draw its first screen.
            Host.Frames(3);
        }

        // the client started, GM 面板 → 单机模式 → 进入场景 → 执行
        void EnterOfflineScene()
        {
            StartClient();
            OpenPanel();
            Click("0 单机模式/...");
            Click("进入场景");
            Click("执行");
        }

        [Fact]
        public void PageUpOpensTheWholeMenuWithoutLuaAndExpandTakesTheInputAgain()
        {
            OpenPanel();
            Assert.True(Shows("== GM 面板 =="));
            Assert.True(Shows("[4 测试/...]"));
            var events = GameObject.Find("EventSystem").GetComponent<EventSystem>();
            // While expanded, the panel keeps the scene's EventSystem disabled. 收起 turns it back
            // on and 展开 turns it off again.
            Assert.False(events.enabled);
            Click("收起");
            Assert.True(events.enabled);
            Click("展开");
            Assert.False(events.enabled);
        }

        [Fact]
        public void ItemsRunOnClickOrWithExecuteAndKeepTheirInput()
        {
            OpenPanel();
            Click("1 性能/...");
            Click("4 统计/...");
            Click("统计 GameObject 个数");
            Assert.True(Shows("GameObject 个数："));
            Click("返回");
            Click("5 帧率/...");
            Click("设置帧率");
            // The item offers its stored command in braces as the default input, and typing
            // replaces it before 执行.
            Assert.True(Shows("{SetTargetFrameRate 30}"));
            GUI.Type("SetTargetFrameRate 45");
            Click("执行");
            Assert.Equal(45, Application.targetFrameRate);

            // a new panel offers the saved input
            Object.DestroyImmediate(GMPanel.instance.gameObject);
            GMPanel.Toggle();
            Host.Frame();
            Click("1 性能/...");
            Click("5 帧率/...");
            Click("设置帧率");
            Assert.True(Shows("{SetTargetFrameRate 45}"));
        }

        [Fact]
        public void ExecuteAfterAChangeOfNodeRunsNoOtherItem()
        {
            OpenPanel();
            Click("1 性能/...");
            Click("5 帧率/...");
            Click("设置帧率");
            Click("返回");
            Click("4 统计/...");
            // 执行 after moving to another node must run nothing: neither the 设置帧率 item left behind
            // nor any item of 4 统计. Only the input prompt shows.
            Click("执行");
            Assert.False(Shows("Renderer 个数："));
            Assert.True(Shows("请输入 GM 指令"));
        }

        [Fact]
        public void DestroyingAllObjectsKeepsTheCamerasWithTheirParents()
        {
            // a debug manager placed in the scene under another object
            GameObject.Find("DebugMgr").transform.SetParent(new GameObject("Tools").transform);
            OpenPanel();
            Click("1 性能/...");
            Click("3 销毁/...");
            Click("销毁所有 GameOBject");
            Assert.NotNull(GameObject.Find("URoot/UICamera"));
            Assert.Null(GameObject.Find("URoot/Canvas"));
            Assert.NotNull(GameObject.Find("Tools/DebugMgr"));
        }

        [Fact]
        public void SceneCameraItemTogglesTheSceneCamera()
        {
            OpenPanel();
            Click("1 性能/...");
            Click("0 开关/...");
            Click("0 镜头/...");
            var camera = Camera.main;
            Click("场景镜头");
            // The same item flips the camera off and on, read from the one fetched before the
            // first click.
            Assert.False(camera.enabled);
            Click("场景镜头");
            Assert.True(camera.enabled);
        }

        [Fact]
        public void DeleteTogglesThePerformanceGraph()
        {
            Input.Press(KeyCode.Delete);
            // Six frames after Delete, the graph draws its lines and PerformanceGraphFirstCamera
            // is on the main camera. A second Delete clears the FPS line within two frames.
            Host.Frames(6);
            Assert.True(Shows(" ms"));
            Assert.NotNull(Camera.main.GetComponent<PerformanceGraphFirstCamera>());
            Input.Press(KeyCode.Delete);
            Host.Frames(2);
            Assert.False(Shows("FPS"));
        }

        [Fact]
        public void OfflineAddRoleCreatesAUnitThroughLua()
        {
            StartClient();
            OpenPanel();
            Click("0 单机模式/...");
            Click("0 添加角色/...");
            Click("自定义");
            Click("执行");
            Assert.NotNull(MMO.SC.SCVMgr.Instance.scvPool.Find("Role_1"));
        }

        [Fact]
        public void OfflineSceneStreamsInTheBlockNearTheMainRoleTheCameraFollows()
        {
            EnterOfflineScene();
            Host.Frames(20);
            var role = MMO.SC.SCVMgr.Instance.scvPool.Find("Role_1");
            // The caster's target must be the very unit Role_1, and block_a is streamed in near
            // it.
            Assert.Same(role, Zero.TelnoLio.Game.GameCameraManager.Instance.cameraCaster.target);
            Assert.NotNull(GameObject.Find("DynamicLoadMgr/LoadedPrefabs/block_a(Clone)"));
        }

        [Fact]
        public void PrintItemsListTheScenesShadersAndTheGraphicsDevice()
        {
            EnterOfflineScene();
            MMO.SC.Zealot z = (MMO.SC.Zealot)MMO.SC.SCVMgr.Instance.GenSCV(MMO.SC.SCDefine.ZealotType);
            MMO.SC.OB ob = MMO.SC.SCVMgr.Instance.GenOB();
            // Thirty frames let the Zealot load before the shader list is printed, so ZealotMat
            // appears beside the scene's SceneMat.
            ob.modelPath = 1101; ob.matPath = 1102; ob.animPath = 1103;
            z.ReadyToWork(ob);
            Host.Frames(30);
            Click("返回");
            Click("2 图形/...");
            Click("0 场景/...");
            Click("0 Shader/...");
            Click("打印使用到的 Shader");
            Assert.True(Shows("执行完毕"));
            Assert.Contains("Mat: SceneMat, Shader: ", log);
            Assert.Contains("Mat: ZealotMat, Shader: ", log);

            Click("返回"); Click("返回"); Click("返回");
            Click("3 其它/...");
            Click("0 信息/...");
            Click("打印显卡信息");
            // The test host runs the null graphics device, so that name is what gets printed.
            Assert.Contains("graphicsDeviceName: Null Device", log);
        }
    }
}
