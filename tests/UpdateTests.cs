/*
 * Tests the version lists, hot update and DLC download against a local UpdateServer built over a
 * server folder in the device directory. The constructor writes plain files, a package folder and
 * a DLC folder there and points DriverConfig.urlList at the server; Dispose closes the server and
 * restores the URLs. Loads and updates finish in coroutines or callbacks, so Run and Until pump
 * Host frames until they complete. Several tests call MarkLoadDone and then feed the saved local
 * list back in, as a second start would.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;
using Zero.Plugins.Common;
using Zero.Plugins.Utils;
using Zero.TelnoLio.Base;
using Assert = Xunit.Assert;

namespace TelnoLio.Tests
{
    // version lists, hot update and DLC download against the update-server stand-in
    public class UpdateTests : TestScene
    {
        readonly string _root;
        readonly UpdateServer.UpdateServer _server;
        readonly UrlList _urls = DriverConfig.urlList;
        readonly GameVersionMgr _mgr = GameVersionMgr.Instance;

        // the part on its own: UMain would run the same sync and view at the same time
        public UpdateTests() : base(false)
        {
            // These files form the server tree: a and b are plain resources, p sits under
            // pkg1.zip, and d, 2048 bytes long, sits under dlc1.
            _root = Path.Combine(device, "server");
            Write("Zero/a.bytes", "first file");
            Write("Zero/b.bytes", "second file");
            Write("pkg1.zip/Zero/p.bytes", "packaged file");
            Write("dlc1/Zero/d.bytes", new string('d', 2048));
            _server = new UpdateServer.UpdateServer(_root);
            DriverConfig.urlList = new UrlList { updateUrl = _server.url, updatePacakgeUrl = _server.url };
        }

        public override void Dispose()
        {
            // The server closes first, then the shared URL list is put back before the base
            // clean-up runs.
            _server.Dispose();
            DriverConfig.urlList = _urls;
            base.Dispose();
        }

        void Write(string rel, string text)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(_root, rel)));
            File.WriteAllText(Path.Combine(_root, rel), text);
        }

        static void Until(Func<bool> done)
        {
            var sw = Stopwatch.StartNew();
            // Polls by running a frame and sleeping 1 ms until done holds or 20 s pass. The final
            // assert turns a timeout into a test failure instead of a hang.
            while (!done() && sw.Elapsed.TotalSeconds < 20) { Host.Frame(); Thread.Sleep(1); }
            Assert.True(done());
        }

        static void Run(IEnumerator routine)
        {
            var co = CoroutineHelper.Instance.StartCoroutine(routine);
            Until(() => co.done);
        }

        static string Load(string path, bool fromServer)
        {
            // text starts as "none" so that a callback that never ran differs from one that
            // received null. The offline check relies on null meaning the load ran and failed.
            string text = "none";
            Run(SimpleLoader.Load(path, o => text = SimpleLoader.GetText(o), null, fromServer));
            return text;
        }

        /// <summary>
        /// This is the local version file under resRoot. The tests read it after MarkLoadDone and
        /// pass it to the next start.
        /// </summary>
        string LocalFile => FileUtils.resRoot + "/" + DriverCommPaths.GameVersionFilePath_local;

        [Fact]
        public void VersionListsMergeAndSurviveAnOfflineStart()
        {
            // The packaged list is the local side; the server list and package 1's list are the
            // load side. Nothing is installed yet, so the single package has all its files left
            // (left equals total), and a, b and p all need fetching.
            _mgr.InitLocalVersion(Load(DriverCommPaths.GameVersionFilePath, false));
            _mgr.InitLoadVersion(Load(DriverCommPaths.GameVersionFilePath, true));
            _mgr.InitLoadVersion(Load(string.Format(DriverCommPaths.GameVersionPkgFilePath, 1), true));
            Assert.Equal(1, DLCUpdaterVIP.GetMaxDLC());
            Assert.True(_mgr.IsNeedToUpdate("Zero/a.bytes"));
            _mgr.CollectUpdatePkgs(out var pkgs, out int left, out int total);
            Assert.Equal("pkg1.zip", pkgs.Single().filePath);
            Assert.Equal(total, left);
            _mgr.CollectNeedToUpdateGameReses(out var files, out int bytes, 0, false);
            Assert.Equal(new[] { "Zero/a.bytes", "Zero/b.bytes", "Zero/p.bytes" }, files.Select(f => f.filePath).OrderBy(f => f));

            // Marking the package, the DLC file and dlcVersion and then calling MarkLoadDone saves
            // all of them to the local file read back below.
            _mgr.MarkPkgUpdated("pkg1.zip");
            _mgr.MarkUpdated("Zero/d.bytes");
            _mgr.MarkConfig("dlcVersion", "1");
            _mgr.MarkLoadDone();

            // next start, offline: the saved package and file type are read back, the DLC level is kept
            string saved = File.ReadAllText(LocalFile);
            Assert.Contains(saved.Split('\n'), l => l.StartsWith("Zero/d.bytes,") && l.EndsWith(",2"));
            _mgr.InitLocalVersion(saved);
            // Nothing listens on port 1 of the loopback address, so the load fails and returns
            // null. With no server list, the DLC levels must come from the saved local list alone.
            DriverConfig.urlList = new UrlList { updateUrl = "http://127.0.0.1:1" };
            string offline = Load(DriverCommPaths.GameVersionFilePath, true);
            Assert.Null(offline);
            _mgr.InitLoadVersion(offline);
            Assert.Equal(1, DLCUpdaterVIP.GetMaxDLC());
            Assert.Equal(1, DLCUpdaterVIP.GetCurrentDLC());
        }

        [Fact]
        public void ASettingTheServerDropsIsDroppedLocally()
        {
            // Lines starting with # are settings. checkASU exists locally but not on the server
            // list, so after one synced start the setting must be gone while dlcVersion is kept.
            _mgr.InitLocalVersion("#version,1,0,0\n#checkASU,1.2.0\n#dlcVersion,1");
            _mgr.InitLoadVersion(Load(DriverCommPaths.GameVersionFilePath, true));
            _mgr.MarkLoadDone();

            // the next start, offline, reads the saved list
            _mgr.InitLocalVersion(File.ReadAllText(LocalFile));
            _mgr.InitLoadVersion(null);
            Assert.Null(_mgr.GetLoadConfigValue("checkASU"));
            Assert.Equal("1", _mgr.GetLocalConfigValue("dlcVersion"));
        }

        [Fact]
        public void HotUpdateFetchesThePackageAndFilesWithMd5Check()
        {
            // A null local list means nothing is installed, so everything on the server list is
            // wanted.
            _mgr.InitLocalVersion(null);
            _mgr.InitLoadVersion(Load(DriverCommPaths.GameVersionFilePath, true));

            // a folder in the way stops the extraction half way: the package is not marked applied
            string blocked = FileUtils.resRoot + "/Zero/p.bytes";
            // A directory at p's destination makes writing that file fail part way. The failure
            // callback runs and the package stays listed for another try.
            Directory.CreateDirectory(blocked);
            bool failed = false;
            Run(GameUpdater.DownloadPkgAndUpdate("pkg1.zip", null, () => failed = true, null));
            Assert.True(failed);
            _mgr.CollectUpdatePkgs(out var pkgs, out int left, out int total);
            Assert.Single(pkgs);
            Directory.Delete(blocked);

            string done = null;
            var progress = new List<float>();
            Run(GameUpdater.DownloadPkgAndUpdate("pkg1.zip", p => done = p, null, (prog, dl) => progress.Add(prog)));
            Assert.Equal("pkg1.zip", done);
            Assert.Equal(1f, progress.Last(), 3);
            Assert.Equal("packaged file", File.ReadAllText(blocked));

            // the package's list marked its file; b is served with other bytes than listed
            _mgr.CollectNeedToUpdateGameReses(out var files, out int bytes, 0, false);
            Assert.Equal(new[] { "Zero/a.bytes", "Zero/b.bytes" }, files.Select(f => f.filePath).OrderBy(f => f));
            Write("Zero/b.bytes", "changed on the server");
            // Each file's result mask starts at 0. a matches its listed MD5 and stays 0, while b,
            // changed on the server, comes back with the MD5CheckFailed bit set. Restoring b's
            // text lets the retry pass.
            var masks = files.ToDictionary(f => f.filePath, f => 0);
            foreach (var f in files) Run(GameUpdater.UpdateFile(f.filePath, null, m => masks[f.filePath] = m, null));
            Assert.Equal(0, masks["Zero/a.bytes"]);
            Assert.Equal(1 << GameUpdater.MD5CheckFailed, masks["Zero/b.bytes"]);
            Write("Zero/b.bytes", "second file");
            Run(GameUpdater.UpdateFile("Zero/b.bytes", null, m => masks["Zero/b.bytes"] = m, null));
            Assert.Equal("second file", File.ReadAllText(FileUtils.resRoot + "/Zero/b.bytes"));
            // UpdateMajorVersion and MarkLoadDone record the finished update, so the next start
            // built from the saved list finds no package and no file left.
            _mgr.UpdateMajorVersion();
            _mgr.MarkLoadDone();

            // the next start finds nothing left to fetch
            _mgr.InitLocalVersion(File.ReadAllText(LocalFile));
            _mgr.InitLoadVersion(Load(DriverCommPaths.GameVersionFilePath, true));
            _mgr.CollectUpdatePkgs(out pkgs, out left, out total);
            _mgr.CollectNeedToUpdateGameReses(out files, out bytes, 0, false);
            Assert.Empty(pkgs);
            Assert.Empty(files);
            Assert.Equal(0, left);
        }

        [Fact]
        public void DlcDownloadsWithProgress()
        {
            // The local and load sides get the same server list, so only the DLC is outstanding.
            // Its one 2048-byte file reports progress text from 0.00 to 2.00K, since 2048 / 1024 =
            // 2.
            string list = Load(DriverCommPaths.GameVersionFilePath, true);
            _mgr.InitLocalVersion(list);
            _mgr.InitLoadVersion(list);
            int size = -1, result = -1;
            var progress = new List<string>();
            DLCUpdaterVIP.DownloadDLC(1, s => size = s, r => result = r, (text, p) => progress.Add(text));
            Until(() => result != -1);
            Assert.Equal(0, result);
            Assert.Equal(2048, size);
            Assert.Equal("0.00/2.00K", progress.First());
            Assert.Equal("2.00/2.00K", progress.Last());
            Assert.Equal(2048, new FileInfo(FileUtils.resRoot + "/Zero/d.bytes").Length);
            Assert.Equal(1, DLCUpdaterVIP.GetCurrentDLC());
            Assert.False(DLCUpdaterVIP.loading);
        }

        [Fact]
        public void OlderDlcUpdaterSizesAndDownloadsTheDlcList()
        {
            string list = Load(DriverCommPaths.GameVersionFilePath, true);
            _mgr.InitLocalVersion(list);
            _mgr.InitLoadVersion(list);
            int calc = -1, size = -1, result = -1;
            DLCUpdater.CalcDLCSize(1, s => calc = s);
            Until(() => calc != -1);
            Assert.Equal(2048, calc);
            DLCUpdater.DownloadDLC(1, s => size = s, r => result = r, null);
            Until(() => result != -1);
            Assert.Equal(DLCUpdater.DLC_DownloadOK, result);
            Assert.Equal(2048, size);
            Assert.Equal(2048, new FileInfo(FileUtils.resRoot + "/Zero/d.bytes").Length);

            // dlc 2 is asked for while a file of dlc 1 is in flight: that file's failure is not dlc 2's
            Write("dlc2/Zero/e.bytes", "e");
            // The server is rebuilt over the same root once dlc2's file exists. A directory then
            // blocks dlc1's file so its download fails. dlc2 is queued as soon as dlc1 reports
            // progress, and the queue is held until the GameUpdater [1] line is logged. The block
            // is then removed and downloading resumes, and dlc2 must still finish OK with its own
            // file.
            _server.Dispose();
            using (var server = new UpdateServer.UpdateServer(_root))
            {
                DriverConfig.urlList = new UrlList { updateUrl = server.url, updatePacakgeUrl = server.url };
                _mgr.InitLocalVersion(list);
                _mgr.InitLoadVersion(list);
                string d = FileUtils.resRoot + "/Zero/d.bytes";
                File.Delete(d);
                Directory.CreateDirectory(d);
                int second = -1;
                bool inFlight = false;
                DLCUpdater.DownloadDLC(1, null, r => result = r, (text, p) => inFlight = true);
                Until(() => inFlight);
                DLCUpdater.DownloadDLC(2, null, r => second = r, null);
                DLCUpdater.HoldDownload();
                Until(() => log.Contains("GameUpdater [1]"));
                Directory.Delete(d);
                DLCUpdater.ResumeDownload();
                Until(() => second != -1);
                Assert.Equal(DLCUpdater.DLC_DownloadOK, second);
                Assert.Equal("e", File.ReadAllText(FileUtils.resRoot + "/Zero/e.bytes"));
            }
        }

        [Fact]
        public void FirstStartShowsTheServersFirstLoadView()
        {
            string prefab = "Zero/UI/Module/FirstLoad/UFirstLoadView.assetbundle/UFirstLoadView.prefab";
            // The server copy of the first-load prefab is the packaged one with an extra entry
            // named Changed inserted before Bg. Finding UFirstLoadView/Changed therefore proves
            // the view came from the server.
            Write(prefab, File.ReadAllText(Path.Combine(Application.dataPath, prefab)).Replace("{ \"name\": \"Bg\"", "{ \"name\": \"Changed\" }, { \"name\": \"Bg\""));
            // earlier starts in this process left the packaged view cached and held: let it go
            ResItem held = null;
            ResManager.Instance.LoadRes(Zero.TelnoLio.Game.GameCommPaths.FirstLoadViewFileResPath, r => held = r.item);
            Until(() => held != null);
            while (held.refCount > 0) held.ReleaseRef();
            ResManager.Instance.Clearup();
            _server.Dispose();
            using (var server = new UpdateServer.UpdateServer(_root))
            {
                DriverConfig.urlList = new UrlList { updateUrl = server.url, updatePacakgeUrl = server.url };
                // Update checking is on only for this start and is switched off in finally,
                // because DriverConfig is shared.
                DriverConfig.isCheckUpdate = true;
                try
                {
                    main.AddComponent<MMO.UMain>();
                    StartClient();
                }
                finally { DriverConfig.isCheckUpdate = false; }
                Assert.Contains("StartGame", log);
                Assert.NotNull(GameObject.Find("URoot/Canvas").transform.Find("UFirstLoadView/Changed"));
            }
        }

        [Fact]
        public void StartStopsWhenTheServerAsksForANewerPackage()
        {
            // The server's config asks for checkASU 1.0.1. The start must log the message and, 30
            // frames later, still not have begun loading the dependency file.
            File.WriteAllText(Path.Combine(_root, "GameVersion.config"), "#checkASU,1.0.1");
            _server.Dispose();
            using (var server = new UpdateServer.UpdateServer(_root))
            {
                DriverConfig.urlList = new UrlList { updateUrl = server.url, updatePacakgeUrl = server.url };
                main.AddComponent<MMO.UMain>();
                Until(() => log.Contains("需要重新安装新包"));
                Host.Frames(30);
                Assert.DoesNotContain("Begin Load DepFile", log);
            }
        }
    }
}
