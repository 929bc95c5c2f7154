/*
 * Exercises the DuckLoadMgr loader through DuckResult handles whose owner is a stub that counts OK
 * callbacks. The facts check three things. A disposed instance is handed to the next request
 * without a fresh load. A missing asset reports once with no object. Trimming destroys a deleted
 * instance and clears the shared DuckRes so it must load again. Asset ids come from the settings
 * string table.
 */
using UnityEngine;
using Xunit;
using Zero.TelnoLio.Game;

namespace TelnoLio.Tests
{
    public class DuckTests : TestScene
    {
        const int Cube = 1001;      // Zero/Duck/DuckCube in Settings/StrForCS.txt
        const int Missing = 999999; // no entry, so no asset

        /// <summary>
        /// Serves as both the ILen and the ILoad passed to GenDuckResult. The ok field counts OK
        /// calls, and GetLen and Crash do nothing.
        /// </summary>
        class Owner : ILen, ILoad
        {
            public int ok;
            public float GetLen(Transform tr) { return 0f; }
            public void OK() { ok++; }
            public void Crash(string log = "") { }
        }

        // UMain's Duck module made the loader and ticks it each frame
        [Fact]
        public void SecondRequestIsServedFromThePool()
        {
            var a = new Owner();
            var b = new Owner();
            DuckResult dra = DuckLoadMgr.Instance.GenDuckResult(a, a, DuckDefine.ResType_Normal);
            DuckResult drb = DuckLoadMgr.Instance.GenDuckResult(b, b, DuckDefine.ResType_Normal);

            dra.ReadyToWork(Cube);
            Host.Frames(10);
            Assert.Equal(1, a.ok);
            dra.Combine();
            var go = dra.ob as GameObject;
            Assert.NotNull(go);
            Object asset = dra.res_ob;
            // Dispose returns the instance to the pool instead of destroying it, as the later
            // Assert.Same on drb shows.
            dra.Dispose();

            // no new load: the cached instance comes at the next update
            drb.ReadyToWork(Cube);
            Host.Frames(1);
            Assert.Equal(1, b.ok);
            Assert.Equal(0, DuckDefine.loadCount);
            drb.Combine();
            Assert.Same(go, drb.ob);
            Assert.Same(asset, drb.res_ob);
            Assert.True(go.activeSelf);
        }

        [Fact]
        public void FailedLoadReportsOnceWithNothing()
        {
            var a = new Owner();
            DuckResult dr = DuckLoadMgr.Instance.GenDuckResult(a, a, DuckDefine.ResType_Normal);
            dr.ReadyToWork(Missing);
            Host.Frames(20);
            Assert.Equal(1, a.ok);
            Assert.Equal(0, DuckDefine.loadCount);
            dr.Combine();
            Assert.Null(dr.ob);
        }

        [Fact]
        public void TrimmingFreesAnUnusedAsset()
        {
            var a = new Owner();
            // Keeps the shared DuckRes at hand so its state can be checked after the trim.
            DuckRes res = DuckLoadMgr.Instance.GetDict(DuckDefine.ResType_Normal).ReadyToWork(Cube, DuckDefine.ResType_Normal);
            DuckResult dr = DuckLoadMgr.Instance.GenDuckResult(a, a, DuckDefine.ResType_Normal);
            dr.ReadyToWork(Cube);
            Host.Frames(10);
            dr.Combine();
            var go = dr.ob as GameObject;
            Assert.NotNull(res.res_ob);
            // After Del one entry sits in the cache until the trim frees it.
            dr.Del();
            Assert.Equal(1, DuckDefine.cacheCount);

            Host.Frames(150); // 5 s
            Assert.True(go == null);
            Assert.Equal(0, DuckDefine.cacheCount);
            Assert.Null(res.res_ob);
            Assert.True(res.needLoad);
        }
    }
}
