using System;
using System.IO;
using TelnoLio.Start;
using UnityEngine;

namespace TelnoLio.Tests
{
    // every test builds the start's scene in a fresh device folder
    public abstract class TestScene : IDisposable
    {
        protected readonly string device = Path.Combine(Path.GetTempPath(), "telnolio-test-" + Guid.NewGuid().ToString("N"));
        protected readonly GameObject main;
        protected string log = "";
        readonly Application.LogCallback _onLog;

        protected TestScene(bool withClient = true)
        {
            Debug.quiet = true;
            _onLog = (m, s, t) => log += m + "\n";
            Application.logMessageReceived += _onLog;
            main = GameScene.Build(device, withClient);
        }

        // runs frames until UMain has called Lua StartGame; the version list is asked of the update server over HTTP,
        // so frames wait for real time too
        protected void StartClient()
        {
            var until = DateTime.Now.AddSeconds(30);
            while (!log.Contains("StartGame") && DateTime.Now < until)
            {
                Host.Frame();
                System.Threading.Thread.Sleep(1);
            }
        }

        public virtual void Dispose()
        {
            // a start half way through its loads would go on, through their callbacks, in the next scene: it ends in this one
            if (log.Contains("Begin Load DepFile")) StartClient();
            Application.logMessageReceived -= _onLog;
            Host.Clear();
            Zero.TelnoLio.Base.ResManager.Instance.Clearup();   // unreferenced cached bundles came from this device
            try { Directory.Delete(device, true); } catch (IOException) { }
        }
    }
}
