/*
 * Starts the client with its Lua start module and runs Lua through the logging console. The facts
 * check the per-frame calls, console output, access to wrapped C# classes, cjson behaviour, and a
 * start module that fails. Console takes CS_logRecord from the current environment's globals and
 * returns its DoString text, which ends with the returned values in parentheses.
 */
using System.IO;
using MMO;
using MMO.SC.Flag;
using UnityEngine;
using Xunit;
using XLua;
using Zero.Plugins.Common;
using Zero.Plugins.Utils;
using Zero.TelnoLio.Base;

namespace TelnoLio.Tests
{
    public class LuaTests : TestScene
    {
        static string Console(string code)
        {
            return LuaModule.CurEnvGlobal().Get<LuaModuleLogRecord>("CS_logRecord").DoString(code);
        }

        [Fact]
        public void ShippedStartModuleRunsAndGetsTheFrameCalls()
        {
            StartClient();
            var time = LuaModule.CurEnvGlobal().Get<LuaTable>("GameTime");
            int frames = time.Get<int>("frames");
            Host.Frames(2);
            // GameTime.frames grows by one per Host frame, so two frames add exactly two.
            Assert.Equal(frames + 2, time.Get<int>("frames"));
            // the units' states through StateFlagUtil
            Assert.Equal(Animator.StringToHash("Base Layer.Stand"), StateFlagUtil.StandID);
            Assert.Equal(StateFlagUtil.RideID, StateFlagUtil.ID2Hash(3));
        }

        [Fact]
        public void ConsoleReturnsEveryLogAndTheResults()
        {
            StartClient();
            string ret = Console("print('one') print('two') return 1, 'x'");
            Assert.Contains("one", ret);
            Assert.Contains("two", ret);
            // Results come last, padded by two spaces inside the parentheses: 1 and x give ( 1  x
            // ).
            Assert.EndsWith("( 1  x )", ret);
            // A Lua error is caught and reported in the returned text rather than thrown.
            Assert.Contains("error", Console("error('bad')"));
        }

        [Fact]
        public void LuaReadsAndWritesWrappedClassesAndSeesDestroyedObjects()
        {
            StartClient();
            // Saved so the finally block restores this static default even when an assertion
            // fails.
            int frame = DriverConfig.defaultFrame;
            try
            {
                string ret = Console("CS.Zero.Plugins.Common.DriverConfig.defaultFrame = 45 "
                    + "local go = CS.UnityEngine.GameObject('gone') CS.UnityEngine.Object.DestroyImmediate(go) "
                    + "return CS.Zero.TelnoLio.Game.GameCommPaths.LuaListFileResPath, go:IsNull()");
                Assert.Equal(45, DriverConfig.defaultFrame);
                // go:IsNull() is True for the destroyed object even though the Lua variable still
                // refers to it.
                Assert.EndsWith("( Zero/Lua/lua  True )", ret);
            }
            finally
            {
                DriverConfig.defaultFrame = frame;
            }
        }

        [Fact]
        public void CjsonRoundTripsAndRaisesOnBadJsonWhereCjsonSafeReturnsNil()
        {
            StartClient();
            string ret = Console("local cjson = require('cjson') local ok = pcall(cjson.decode, '{') "
                + "return ok, require('cjson.safe').decode('{') == nil, cjson.decode(cjson.encode({ a = { 1, 2 } })).a[2]");
            Assert.EndsWith("( False  True  2 )", ret);
        }

        [Fact]
        public void FailingStartModuleIsLoggedAndLeavesNoEnvironment()
        {
            string dir = Path.Combine(FileUtils.resRoot, "Zero/Lua/lua.assetbundle/x");
            Directory.CreateDirectory(dir);
            // A start module that raises is placed under resRoot before StartClient runs.
            File.WriteAllText(Path.Combine(dir, "LuaStart.lua"), "error('broken start')");
            StartClient();
            Assert.True(log.Contains("Lua Init failed"), log);
            Assert.Null(LuaModule.CurEnvGlobal());
        }
    }
}
