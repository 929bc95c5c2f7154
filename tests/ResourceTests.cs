/*
 * Tests the resource manager on its own. Bundle writes small text bundles under resRoot, and Host
 * frames drive the loads. The facts cover dependency-first loading with shared cache items and
 * reference counts, and the pool sweep that frees unused items with their dependencies. They also
 * cover the packaged dependency list and SimLoadRes releasing after its callback. The last facts
 * check cancelling a Lua callback and the first loading view's weighted progress, notices and
 * hiding. Changes to dependency info or pool parameters are undone in finally blocks because
 * ResManager.Instance is shared.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Zero.Plugins.Base;
using Zero.Plugins.Utils;
using Zero.TelnoLio.Base;
using Zero.TelnoLio.Game;
using Zero.TelnoLio.UI;

namespace TelnoLio.Tests
{
    public class ResourceTests : TestScene
    {
        // the part on its own: UMain would load the same view at the same time
        public ResourceTests() : base(false)
        {
        }

        static void Bundle(string resPath, string entry, string text)
        {
            // A bundle is a directory named resPath plus .assetbundle holding one entry file; for
            // example, T/Main gives resRoot/T/Main.assetbundle/Main.txt.
            string dir = FileUtils.resRoot + "/" + resPath + ".assetbundle";
            Directory.CreateDirectory(dir);
            File.WriteAllText(dir + "/" + entry, text);
        }

        [Fact]
        public void LoadsDependencyFirstCachesWithReferencesAndSweepsWhenUnused()
        {
            Bundle("T/Main", "Main.txt", "main");
            Bundle("T/Dep", "Dep.txt", "dep");
            var rm = ResManager.Instance;
            // T/Main depends on T/Dep, so loading it must first load T/Dep and hold a reference on
            // it.
            rm.resDepender.SetDependInfo(new Dictionary<string, List<string>> { { "T/Main", new List<string> { "T/Dep" } } });

            var got = new List<ResItem>();
            rm.LoadRes("T/Main", r => got.Add(r.item), null, LoadPriority.Normal);
            rm.LoadRes("T/Main", r => got.Add(r.item), null, LoadPriority.Normal);
            ResManager.LoadFinished cancelled = r => got.Add(null);
            rm.LoadRes("T/Main", cancelled, null, LoadPriority.Normal);
            // The third request is cancelled before any frame runs, so its callback never adds
            // null and only two results arrive.
            rm.CancelLoadRes("T/Main", cancelled);
            Assert.Empty(got);                          // asynchronous, behind what earlier scenes left queued
            // Runs at most 30 frames and stops once both callbacks have run.
            for (int i = 0; i < 30 && got.Count < 2; i++) Host.Frame();

            Assert.Equal(2, got.Count);
            Assert.Same(got[0], got[1]);                // the second load is a cache hit
            Assert.Equal("main", ((TextAsset)got[0].res).text);
            // The count of 2 is one reference per delivered load; the cancelled request adds none.
            Assert.Equal(2, got[0].refCount);
            ResItem dep = got[0].depItems[0];
            Assert.Equal("dep", ((TextAsset)dep.res).text);
            Assert.Equal(1, dep.refCount);              // held by the main item

            // Smaller values make the pool sweep soon. The finally block puts back 30, 10, 0.3, 20
            // and 60.
            ResCachePool.SetUpdateParam(1f, 10, 0f, 20, 2f);
            try
            {
                got[0].ReleaseRef();
                // Two releases match the two deliveries, leaving refCount at 0.
                got[0].ReleaseRef();
                // the pool's sweep clock may stand ahead from an earlier scene (the clock restarts per scene)
                for (int i = 0; i < 3000 && null != dep.res; i++)
                {
                    Host.Frame();
                    TimeHelper.Update();
                    // TimeHelper and rm are stepped by hand each frame so the sweep's clock
                    // advances, and the loop stops once the dependency is freed.
                    rm.Update();
                }
                Assert.Null(got[0].res);                // freed by the sweep, and with it the dependency
                Assert.Equal(0, dep.refCount);
                Assert.Null(dep.res);
            }
            finally
            {
                ResCachePool.SetUpdateParam(30f, 10, 0.3f, 20, 60f);
                rm.resDepender.SetDependInfo(new Dictionary<string, List<string>>());
            }
        }

        [Fact]
        public void PackagedDependencyListReadsBackAndSerializesToTheSameBytes()
        {
            TextAsset list = null;
            ResManager.Instance.SimLoadRes(GameCommPaths.ABDepListFileResPath, a => list = (TextAsset)a);
            // Two frames let the simulated load deliver.
            Host.Frames(2);

            var deps = (Dictionary<string, List<string>>)SerializerUtils.BinaryDerialize(list.bytes);
            Assert.Equal(new[] { "Zero/Font/FZY4JW" }, deps[GameCommPaths.FirstLoadViewFileResPath]);
            // Serializing the read dictionary must give the packaged file byte for byte.
            Assert.Equal(list.bytes, SerializerUtils.BinarySerialize(deps));    // no padding after the data
        }

        [Fact]
        public void SimLoadReleasesTheBundleAndItsDependencyAfterTheCallback()
        {
            Bundle("T/Sim", "Sim.txt", "sim");
            Bundle("T/SimDep", "SimDep.txt", "dep");
            var rm = ResManager.Instance;
            rm.resDepender.SetDependInfo(new Dictionary<string, List<string>> { { "T/Sim", new List<string> { "T/SimDep" } } });
            try
            {
                Object got = null;
                string text = null;
                rm.SimLoadRes("T/Sim", a => { got = a; text = ((TextAsset)a).text; });
                for (int i = 0; i < 30 && null == text; i++) Host.Frame();

                Assert.Equal("sim", text);
                // The callback saw the text, but the asset compares equal to null afterwards.
                Assert.True(got == null);               // unloaded with its bundle
                rm.Clearup();
                // After Clearup the pool log has no SimDep line, so its reference went with T/Sim.
                Assert.DoesNotContain("SimDep", rm.LogPoolState());     // no reference left on the dependency
            }
            finally
            {
                rm.resDepender.SetDependInfo(new Dictionary<string, List<string>>());
            }
        }

        [Fact]
        public void LuaCallbackCancelledWithTheSameFunctionNeverRuns()
        {
            Bundle("T/Lua", "Lua.txt", "lua");
            using (var env = new XLua.LuaEnv())
            {
                // The same Lua function f goes to both LoadRes and CancelLoadRes. The C# load that
                // follows proves frames ran long enough for f to fire had it not been removed.
                env.DoString("local rm = CS.Zero.TelnoLio.Base.ResManager.Instance ran = 0 "
                    + "local function f(r) ran = ran + 1 end rm:LoadRes('T/Lua', f) rm:CancelLoadRes('T/Lua', f)");
                bool after = false;
                ResManager.Instance.LoadRes("T/Lua", r => after = true);
                for (int i = 0; i < 30 && !after; i++) Host.Frame();

                Assert.True(after);
                // ran is a Lua global, read back through env.Global.
                Assert.Equal(0, env.Global.Get<int>("ran"));
            }
        }

        static IEnumerator ShowFirstView(System.Action autoHide)
        {
            yield return UIResLoadMgr.Instance.IEPrepareFont(GameCommPaths.FontFileResPath);
            yield return UIResLoadMgr.Instance.IEPrepareLoadView(GameCommPaths.FirstLoadViewFileResPath, autoHide);
        }

        [Fact]
        public void LoadingViewShowsWeightedTaskProgressRotatesNoticesAndHidesWhenDone()
        {
            Camera.main.gameObject.AddComponent<GameCameraManager>().AwakeProc();    // a hide resets its frame texture
            var view = GameLoadingView.Instance;
            view.Init();
            bool autoHidden = false;
            CoroutineHelper.Instance.StartCoroutine(ShowFirstView(() => autoHidden = true));
            Host.Frames(4);

            GameObject go = GameObject.Find("URoot/Canvas/UFirstLoadView");
            Assert.Same(go, view.gameObject);
            var slider = go.transform.Find("SldLoading").GetComponent<Slider>();
            var text = go.transform.Find("SldLoading/Text").GetComponent<Text>();
            Assert.Equal("FZY4JW", text.font.name);

            // The weights are 0.1, 0.1, 0.6 and 0.2 per task, summing to 1.
            view.SetTaskProgresses(new[] { GameLoadingTaskType.ResDepFile, GameLoadingTaskType.ShaderList, GameLoadingTaskType.GameCritRes, GameLoadingTaskType.GameInit },
                new[] { 0.1f, 0.1f, 0.6f, 0.2f });
            EventDispatcher.TriggerEvent(GameLoadingEvent.TaskProgUpdated, GameLoadingTaskType.ResDepFile, 1f);
            EventDispatcher.TriggerEvent(GameLoadingEvent.TaskProgUpdated, GameLoadingTaskType.GameCritRes, 0.5f);
            // 0.1 × 1 for ResDepFile plus 0.6 × 0.5 for GameCritRes gives 0.4, shown as 40%.
            Assert.Equal(0.4f, slider.value, 3);
            Assert.Equal("初始化游戏 40%", text.text);

            var notice = go.transform.Find("NoticePanel/Text").GetComponent<Text>();
            view.SetActive(true, true);
            view.DelayTimeChangeNotice(new[] { "A" }, 0.1f);
            Host.Frames(30);
            notice.text = "x";
            Host.Frames(6);
            // Text set by hand is overwritten by the next rotation, so the single notice keeps
            // coming back.
            Assert.Equal("A", notice.text);             // still rotating after the second notice

            view.isAutoShowHide = true;
            EventDispatcher.TriggerEvent(GameLoadingEvent.TaskProgUpdated, GameLoadingTaskType.ShaderList, 1f);
            EventDispatcher.TriggerEvent(GameLoadingEvent.TaskProgUpdated, GameLoadingTaskType.GameCritRes, 1f);
            EventDispatcher.TriggerEvent(GameLoadingEvent.TaskProgUpdated, GameLoadingTaskType.GameInit, 1f);
            // All four tasks at 1 give 0.1 + 0.1 + 0.6 + 0.2 = 1, or 100%. With isAutoShowHide
            // set, the view hides and calls the autoHide callback.
            Assert.Equal("初始化游戏 100%", text.text);
            Assert.True(autoHidden);
            Assert.False(go.activeSelf);

            view.isAutoShowHide = false;
            view.SetActive(true);

            // a show before a delayed hide is due keeps the view
            view.delayDisapperTime = 0.5f;
            view.SetActive(false);
            view.SetActive(true);
            view.delayDisapperTime = 0;
            Host.Frames(30);
            // The show cancels the pending delayed hide, so 30 frames later the view is still
            // active.
            Assert.True(go.activeSelf);

            view.SetViewGO(null);
            // After SetViewGO(null), a hide must not throw.
            view.SetActive(false);                          // a hide with no view
        }
    }
}
