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

        protected TestScene()
        {
            Debug.quiet = true;
            main = GameScene.Build(device);
        }

        public virtual void Dispose()
        {
            Host.Clear();
            Zero.TelnoLio.Base.ResManager.Instance.Clearup();   // unreferenced cached bundles came from this device
            try { Directory.Delete(device, true); } catch (IOException) { }
        }
    }
}
