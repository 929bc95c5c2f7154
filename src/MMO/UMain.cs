/*
 * Boots the game client. AwakeProc synchronously creates the persistent keepme object, registers
 * the base, camera and duck modules and adds a background to the UI canvas. StartProc then
 * launches a coroutine that loads the local, server and DLC version data. That coroutine stops for
 * good if the installed app is older than the server's checkASU value; otherwise it may update the
 * font, the first loading view and the resource files. It then hands off to a callback chain that
 * loads the resource dependency list, shaders, atlases, PB files and Lua files in strict order.
 * Each step starts from the previous step's completion callback and reports weighted progress to
 * the loading view through TaskProgUpdated events.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Zero.TelnoLio.Base;
using Zero.TelnoLio.UI;
using Zero.Plugins.Base;
using Zero.Plugins.UI;
using Zero.Plugins.UpdateSys;
using Zero.Plugins.Common;
using Zero.TelnoLio.Game;
using Zero.TelnoLio.Utils;
using Zero.Plugins.Utils;

namespace MMO {

    /// <summary>
    /// All modules except the Lua module are created and registered in AwakeProc; GameBaseInit adds
    /// the Lua module only after every startup load has finished.
    /// </summary>
    public class UMain : AppBase {

        private BaseModule _baseModule = null;
        /// <summary>
        /// Stays null through the whole update and loading sequence, which is why the focus and
        /// pause handlers check for null before forwarding.
        /// </summary>
        private LuaModule _luaModule = null;
        private CameraModule _cameraModule = null;
        private DuckModule _duckModule = null;

        private const string KEEPME_NAME = "keepme";

        /// <summary>
        /// Created under URoot/Canvas in AwakeProc and removed by the auto-hide action built in
        /// HandleGameLoadingViewShow; it stays null if the canvas is not found.
        /// </summary>
        private GameObject _canvasBG = null;

        /// <summary>
        /// Runs once, before StartProc, and is fully synchronous, so the modules and the canvas
        /// scaling exist before any startup coroutine begins.
        /// </summary>
        protected override void AwakeProc() {
            BaseLogger.currentLogLevels = LogLevel.All;

            // 避免相机动态阻塞事件盘，又要屏蔽事件就设置为0
            var cams =  Camera.allCameras;
            // A zero mask gives each camera no layers to send mouse events to.
            for( var i = 0; i < cams.Length; i++ ) {
                var cam = cams[i];
                cam.eventMask = (LayerMask) 0;
            }

            
            // DontDestroyOnLoad keeps this root object alive across scene loads, and
            // UMainData.keepme exposes it to other code.
            var keepme = new GameObject(KEEPME_NAME);
            GameObject.DontDestroyOnLoad(keepme);
            UMainData.keepme = keepme;


            // Each module is initialized before AddModule registers it; the base module comes
            // first because the canvas step below calls SetCanvasScale on it.
            _baseModule = new BaseModule();
            _baseModule.Init();
            this.AddModule(_baseModule);


            ZLogger.Info("GameCamera Init");
            _cameraModule = new CameraModule();
            _cameraModule.Init();
            this.AddModule(_cameraModule);

            ZLogger.Info("Duck Init");
            _duckModule = new DuckModule();
            _duckModule.Init();
            this.AddModule(_duckModule);

            // GameObject.Find returns null when the path is absent; then no background is created
            // and no canvas scale is passed on.
            var canvasGO = GameObject.Find("URoot/Canvas");
            if (canvasGO != null) {
                _canvasBG = CommonBG.Instance.AddBG(canvasGO.transform);
                var canvasScaler = canvasGO.GetComponent<CanvasScaler>();
                _baseModule.SetCanvasScale(canvasScaler);
            }

            LightmapSettings.lightmapsMode = LightmapsMode.NonDirectional;
        }

        /// <summary>
        /// The URL prefix is the configured update URL plus the path separator, and it is set
        /// before the startup coroutine makes any remote load.
        /// </summary>
        protected override void StartProc() {
            ResManagerConfig.SetUrlPrefix( DriverConfig.urlList.updateUrl + ResManagerConfig.pathSlash );

            ZLogger.Info("NativeProxy Init");
            NativeProxy.Init(this.gameObject);
            DeviceDepConfigMgr.Instance.ApplyScreenRotationSetting();
            // HandleGameStart drives all remaining startup; StartProc returns as soon as the
            // coroutine is started.
            this.StartCoroutine(HandleGameStart());
        }

        protected override void OnApplicationFocusProc( bool focus ) {
            if (_luaModule != null) {
                _luaModule.OnApplicationFocusProc(focus);
            }
        }

        protected override void OnApplicationPauseProc( bool pause ) {
            if (_luaModule != null) {
                _luaModule.OnApplicationPauseProc(pause);
            }
        }

        /// <summary>
        /// Base teardown runs first, then the post-processing and shader singletons are released.
        /// </summary>
        protected override void Destroy() {
            base.Destroy();

            PostFXUtils.DestroyInstance();
            ShaderManager.Instance.Destroy();
            ZLogger.Release();  // 日志的释放放在最后
        }


        /// <summary>
        /// Version data is loaded first because the checkASU gate and every IsNeedToUpdate call
        /// read it from GameVersionMgr; the font is prepared before the loading view is shown, and
        /// resource updates run only once that view exists, so they can report progress to it.
        /// </summary>
        IEnumerator HandleGameStart() {
            DeviceDepConfigMgr.Instance.ApplyAllConfigs();

            yield return StartCoroutine(InitGameVersionMgr());

            //local version need update
            var version = GameVersionMgr.Instance.GetLoadConfigValue("checkASU");
            // Both sides go through GetNumByVersion. If the installed version is lower, the
            // coroutine yields every frame forever, so startup never moves past this point.
            if (version != null) {
                int local = GetNumByVersion(Application.version);
                int need = GetNumByVersion(version);
                if (local < need) {
                    ZLogger.Warning("需要重新安装新包 local={0} need={1}", Application.version.ToString(), version.ToString());
                    while (true) {
                        yield return true;
                    }
                }
            }

            // simLogRespond points at ApmSystem.Send only while an update runs and is cleared
            // afterwards; this block and the later one run only when update checking is enabled.
            if (DriverConfig.isCheckUpdate) {
                 GameUpdater.simLogRespond = ApmSystem.Send;
                 yield return StartCoroutine(UpdateFontAndFirstLoadView());
                 GameUpdater.simLogRespond = null;
            }

            string fontPath = GameCommPaths.FontFileResPath;
            yield return StartCoroutine(UIResLoadMgr.Instance.IEPrepareFont(fontPath));
            yield return StartCoroutine(HandleGameLoadingViewShow());

            // 下面是逻辑代码
            if (DriverConfig.isCheckUpdate) {
                GameUpdater.simLogRespond = ApmSystem.Send;
                yield return StartCoroutine(UpdateGameReses());
                GameUpdater.simLogRespond = null;
            }

            GameInitLoad();
        }

        /// <summary>
        /// Packs a dotted version into one integer, two decimal digits per part: "1.2.3" gives
        /// ((1)*100+2)*100+3 = 10203. A part that is not a number raises an exception, which is
        /// logged, and the value built so far is returned; for example "1.x" returns 1.
        /// </summary>
        int GetNumByVersion(string ver) {
            int res = 0;
            try {
                string[] vers = ver.Split('.');
                for (int i = 0; i < vers.Length; i++) {
                    res = res * 100 + int.Parse(vers[i]);
                }
            } catch (System.Exception e) {
                ZLogger.Error("GetNumByVersion 获取异常 message={0} ver={1}", e.Message, ver.ToString());
            }
            return res;
        }

        /// <summary>
        /// Creates an empty local extra-version file under resRoot when none exists, then loads the
        /// extra version file through CoroutineHelper; the server text is kept only in a local
        /// variable.
        /// </summary>
        IEnumerator InitExtraVersionMgr() {
            string _serverVersionContent = null;
            string localExtraVerFilePath = string.Format("{0}/{1}", FileUtils.resRoot, DriverCommPaths.ExtraVersionFilePath_local);
            if (FileUtils.IsFileExists(localExtraVerFilePath)) {
                string localVerContent = FileUtils.ReadTxtFromFile(localExtraVerFilePath);
            }else{
                string localVerContent = "";
                FileUtils.CreateTxtFile(localExtraVerFilePath, localVerContent);
            }
            
            string extraVerPath = DriverCommPaths.ExtraVersionFilePath;
            yield return CoroutineHelper.Instance.StartCoroutine( SimpleLoader.Load( extraVerPath, _OnServerVersionLoaded, null, true ) );
            
            void _OnServerVersionLoaded(object obj) {
                if (obj != null) {
                    _serverVersionContent = SimpleLoader.GetText(obj);
                    if (_serverVersionContent != null) {
                    } else {
                        ZLogger.Error("ExtraVersion文件数据获取错误 ({0})", obj.GetType());
                    }
                }
            }
        }

        /// <summary>
        /// Fills GameVersionMgr in a fixed order: local version, then server version, then the DLC
        /// package version when a DLC level is set, then MarkLoadDone. Each loader callback writes
        /// a captured local that the code after the yield reads, so this relies on the callback
        /// having run by the time the loader coroutine finishes.
        /// </summary>
        IEnumerator InitGameVersionMgr() {
            string localVersionContent = null;
            string _serverVersionContent = null;

            string curGameVerFilePath = null;
            string localGameVerFilePath =
                string.Format("{0}/{1}", FileUtils.resRoot, DriverCommPaths.GameVersionFilePath_local);
            // extract local game version file
            if (FileUtils.IsFileExists(localGameVerFilePath)) {
                // When the copy under resRoot exists it is read directly, so the load below is
                // skipped.
                localVersionContent = FileUtils.ReadTxtFromFile(localGameVerFilePath);
                ZLogger.Warning("localVersionContent " + localGameVerFilePath);
            } else {
                // Otherwise the file at GameVersionFilePath is loaded with the last flag false,
                // and _OnLocalVersionLoaded writes the text to resRoot, so later runs take the
                // branch above.
                ZLogger.Warning("extrat " + DriverCommPaths.GameVersionFilePath);
                curGameVerFilePath = DriverCommPaths.GameVersionFilePath;
                yield return StartCoroutine(SimpleLoader.Load(curGameVerFilePath, _OnLocalVersionLoaded, null, false));
            }

            // Local functions can be used before their declaration, which lets this callback be
            // passed above. Text that comes back null is logged, nothing is written, and
            // localVersionContent stays null.
            void _OnLocalVersionLoaded(object obj) {
                if (obj != null) {
                    localVersionContent = SimpleLoader.GetText(obj);
                    if (localVersionContent != null) {
                        FileUtils.CreateTxtFile(localGameVerFilePath, localVersionContent);
                    } else {
                        ZLogger.Error("GameVersion文件数据获取错误 ({0})", obj.GetType());
                    }
                }
            }

            // Receives null if neither the local file nor the load produced text.
            GameVersionMgr.Instance.InitLocalVersion(localVersionContent);

            // load server game version file
            curGameVerFilePath = DriverCommPaths.GameVersionFilePath;
            
            // Loads the same GameVersionFilePath as the fallback above, this time with the last
            // flag true and through CoroutineHelper rather than this component.
            yield return 
		        CoroutineHelper.Instance.StartCoroutine(SimpleLoader.Load(curGameVerFilePath, OnServerVersionLoaded, null, true))
            ;

            void OnServerVersionLoaded(object obj) {
                if (obj != null) {
                    _serverVersionContent = SimpleLoader.GetText(obj);
                    if (_serverVersionContent != null) {
                    } else {
                        ZLogger.Error("GameVersion文件数据获取错误 ({0})", obj.GetType());
                    }
                }
            }

            // Gets null when the server load returned nothing or no text.
            GameVersionMgr.Instance.InitLoadVersion(_serverVersionContent);

            // load dlc version file
            if( DLCUpdaterVIP.GetCurrentDLC() > DLCUpdaterVIP.GetMaxDLC() )
                GameVersionMgr.Instance.MarkConfig("dlcVersion",DLCUpdaterVIP.GetMaxDLC().ToString());

            // If the current DLC level exceeds the maximum, the dlcVersion config has already been
            // marked with the maximum before the level is read here.
            var dlcLevel = DLCUpdaterVIP.GetCurrentDLC();
            if( dlcLevel > 0 ) {
                // The DLC level is formatted into GameVersionPkgFilePath to pick the package
                // version file.
                curGameVerFilePath = string.Format( DriverCommPaths.GameVersionPkgFilePath, dlcLevel );
                yield return
		            CoroutineHelper.Instance.StartCoroutine(SimpleLoader.Load(curGameVerFilePath, OnDlcVersionLoaded, null, true))
                ;

                void OnDlcVersionLoaded( object obj ) {
                    if( obj != null ) {
                        _serverVersionContent = SimpleLoader.GetText(obj);
                        if (_serverVersionContent != null) {
                        } else {
                            ZLogger.Error( "GameVersion文件数据获取错误 ({0})", obj.GetType() );
                        }
                    }
                }

                // A second InitLoadVersion call, this time with the DLC file's text. If that load
                // returns null, _serverVersionContent still holds the server text and that text is
                // passed again.
                GameVersionMgr.Instance.InitLoadVersion( _serverVersionContent );
            }

            // Called whether or not a DLC file was loaded.
            GameVersionMgr.Instance.MarkLoadDone();
        }

        /// <summary>
        /// The font file and then the first loading view file are each downloaded only when
        /// IsNeedToUpdate reports them, one after the other.
        /// </summary>
        IEnumerator UpdateFontAndFirstLoadView() {
            bool isFontNeedUpdate =
                GameVersionMgr.Instance.IsNeedToUpdate(GameCommPaths.FontFilePath);
            if (isFontNeedUpdate) {
                yield return StartCoroutine(
                    GameUpdater.UpdateFile(GameCommPaths.FontFilePath, null, null, null)
                );
            }

            string firstLoadViewFilePath = GameCommPaths.FirstLoadViewFilePath;
            bool isFirstViewNeedUpdate =
                GameVersionMgr.Instance.IsNeedToUpdate(firstLoadViewFilePath);
            if (isFirstViewNeedUpdate) {
                yield return StartCoroutine(
                    GameUpdater.UpdateFile(firstLoadViewFilePath, null, null, null)
                );
            }
        }

        /// <summary>
        /// This is not an iterator: Init and the action are created as soon as HandleGameStart
        /// calls it, and StartCoroutine runs the enumerator returned by IEPrepareLoadView.
        /// </summary>
        IEnumerator HandleGameLoadingViewShow() {
            GameLoadingView.Instance.Init();

            // Passed to IEPrepareLoadView; it removes the background created in AwakeProc, so it
            // uses whatever _canvasBG was set to there.
            System.Action autoHideAction = () => {
                CommonBG.Instance.DestroyBG( _canvasBG );
            };
            return UIResLoadMgr.Instance.IEPrepareLoadView(GameCommPaths.FirstLoadViewFileResPath, autoHideAction);
        }


        /// <summary>
        /// Downloads the update packages, then the individual resource files, and shows one
        /// combined progress value: packages weigh 0.8 and single files 0.2 when any package
        /// exists; otherwise single files weigh 1.
        /// </summary>
        IEnumerator UpdateGameReses() {
            List<GameUpdatePkgVerEntry> updatePkgEntries = null;
            int totalPkgCount = 0, pkgTotalSize = 0;
            GameVersionMgr.Instance.CollectUpdatePkgs(out updatePkgEntries, out totalPkgCount, out pkgTotalSize);

            var pkgDownloadedSize = pkgTotalSize - totalPkgCount;

            string updateTips = "";
            float pkgUpdateProgPercent = 0, singleFilesUpdateProgPercent = 0;
            if (totalPkgCount > 0) {
                pkgUpdateProgPercent = 0.8f;
                singleFilesUpdateProgPercent = 0.2f;
            } else {
                pkgUpdateProgPercent = 0f;
                singleFilesUpdateProgPercent = 1f;
            }

            // When the slience config value is present, the tip text is dropped and only the
            // percentage is shown.
            string _slienceState = GameVersionMgr.Instance.GetLoadConfigValue("slience");
            float pkgUpdatedProg = pkgTotalSize > 0 ? (float)pkgDownloadedSize / (float)pkgTotalSize : 0;
            float singleFilesUpdatedProg = 0;

            // Example: with packages, pkgUpdatedProg 0.5 and singleFilesUpdatedProg 0.25 give
            // 0.5*0.8 + 0.25*0.2 = 0.45, shown as "45%".
            var onUpdateProgress = new System.Action(() => {
                var _curProg = pkgUpdatedProg * pkgUpdateProgPercent + singleFilesUpdatedProg * singleFilesUpdateProgPercent;
                if (_slienceState == null)
                    GameLoadingView.Instance.SetProgress(_curProg, string.Format("{0} {1:F0}%", updateTips, _curProg * 100));
                else
                    GameLoadingView.Instance.SetProgress(_curProg, string.Format("{0:F0}%", _curProg * 100));
            });

            int curPkgIndex = 0;
            // Packages download one at a time; each yield waits for DownloadPkgAndUpdate to finish
            // before the index advances.
            while (curPkgIndex < updatePkgEntries.Count) {
                var pkgEntry = updatePkgEntries[curPkgIndex];
                // Progress at the start of this package, captured so that both callbacks add this
                // package's share on top of a fixed base instead of stacking repeated updates.
                var curPkgProg = pkgUpdatedProg;
                yield return StartCoroutine(
                    GameUpdater.DownloadPkgAndUpdate(pkgEntry.filePath, (pkgFilePath) => {
                        pkgDownloadedSize += pkgEntry.byteSize;
                        updateTips = string.Format("{0} / {1}KB", (int)Mathf.Floor(pkgDownloadedSize / 1024), (int)Mathf.Ceil(pkgTotalSize / 1024));// 显示整数
                        // On completion the package's full share is added: with pkgTotalSize 1000,
                        // byteSize 250 and curPkgProg 0.2, progress becomes 0.45.
                        pkgUpdatedProg = curPkgProg + (float)pkgEntry.byteSize / (float)pkgTotalSize;
                        onUpdateProgress();
                    }, null, (totalProg, downloadProg) => {
                        updateTips = string.Format("{0} / {1}KB", (int)Mathf.Floor((pkgDownloadedSize + pkgEntry.byteSize * downloadProg) / 1024), (int)Mathf.Ceil(pkgTotalSize / 1024));// 显示整数
                        // Partial progress scales that share by totalProg: the same package at
                        // totalProg 0.5 gives 0.2 + 0.25*0.5 = 0.325.
                        pkgUpdatedProg = curPkgProg + (float)pkgEntry.byteSize / (float)pkgTotalSize * totalProg;
                        onUpdateProgress();
                    })
                );

                curPkgIndex++;
            }

            var updateTotalByteSize = 0;
            List<GameResVerEntry> resEntries = null;
            // The last argument is true only when the current DLC level equals the maximum.
            GameVersionMgr.Instance.CollectNeedToUpdateGameReses(out resEntries, out updateTotalByteSize, 0, DLCUpdaterVIP.GetCurrentDLC() == DLCUpdaterVIP.GetMaxDLC() );
            var updatedByteSize = 0f;
            var resEntryCount = resEntries.Count;
            var curResIndex = 0;
            while (curResIndex < resEntryCount) {
                var resEntry = resEntries[curResIndex];
                var fileByteSize = resEntry.byteSize;
                // Set by the success callback; the polling loop below waits on it, so after a
                // failure the loop keeps waiting until a retry succeeds.
                var curResEntryFileIsUpdated = false;
                // Restored on failure, so the running total matches the start of this file when
                // the file is retried.
                var curBeginUpdateByteSize = updatedByteSize;
                // Declared as null first so the delegate can pass itself as the retry action of
                // the failure dialog.
                NativeProxy.showConfirmCallback onUpdateResEntryFile = null;
                onUpdateResEntryFile = delegate () {
                    StartCoroutine(
                        GameUpdater.UpdateFile(resEntry.filePath, (content) => {
                            // A size mismatch is only logged; the entry's listed byteSize is added
                            // to the total, not the downloaded length.
                            float _curTotalByteSize = content.Length;
                            if (fileByteSize != _curTotalByteSize) {
                                ZLogger.Warning(
                                    "下载的文件与版本信息中的文件大小不一致：filePath：{0}，下载大小：{1}，版本信息中的大小：{2}", resEntry.filePath,
                                    _curTotalByteSize,
                                    fileByteSize);
                            }

                            updatedByteSize += fileByteSize;
                            // updatedByteSize is a float, so this is float division: 512 of 2048
                            // bytes gives 0.25.
                            singleFilesUpdatedProg = updatedByteSize / updateTotalByteSize;
                            updateTips = string.Format("{0} / {1}KB", (int)Mathf.Floor(updatedByteSize / 1024), (int)Mathf.Ceil(updateTotalByteSize / 1024), updatedByteSize * 100 / updateTotalByteSize);// 显示整数
                            onUpdateProgress();
                            curResEntryFileIsUpdated = true;
                        }, (failedReasion) => {
                            curResEntryFileIsUpdated = false;
                            updatedByteSize = curBeginUpdateByteSize;
                            // Retry calls onUpdateResEntryFile again to restart this file's
                            // download; the other button calls exit.
                            NativeProxy.Instance.showConfirm("提示", "更新文件失败，请检查网络并重试(531)", "重试", "退出", onUpdateResEntryFile, NativeProxy.Instance.exit);
                        }, (curFileProgress) => {
                            // In-flight progress is computed from a local sum and never stored:
                            // 1024 bytes done plus half of a 2048-byte file gives 2048.
                            var updatedSize = updatedByteSize + fileByteSize * curFileProgress;
                            singleFilesUpdatedProg = updatedSize / updateTotalByteSize;
                            updateTips = string.Format("{0} / {1}KB", (int)Mathf.Floor(updatedSize / 1024), (int)Mathf.Ceil(updateTotalByteSize / 1024), updatedSize * 100 / updateTotalByteSize);// 显示整数
                            onUpdateProgress();
                        })
                    );
                };
                // Started without yielding; the loop below yields one frame at a time until the
                // success callback sets the flag.
                onUpdateResEntryFile();

                while (!curResEntryFileIsUpdated) {
                    yield return null;
                }

                curResIndex++;
            }

            // Forces single-file progress to full after the loop, which also covers the case of no
            // entries.
            singleFilesUpdatedProg = 1;
            updateTips = "热更进行中";
            onUpdateProgress();

            // MarkLoadDone runs again here, after UpdateMajorVersion.
            GameVersionMgr.Instance.UpdateMajorVersion();
            GameVersionMgr.Instance.MarkLoadDone();

            yield return true;
        }

        /// <summary>
        /// Runs when the startup coroutine finishes. It splits the bar into four weighted tasks
        /// (0.1, 0.1, 0.6 and 0.2), builds the game version string, then starts the asynchronous
        /// load chain.
        /// </summary>
        void GameInitLoad() {
            GameLoadingView.Instance.SetNotice("抵制不良游戏，拒绝盗版游戏。注意自我保护，谨防受骗上当。\n适度游戏益脑，沉迷游戏伤身。合理安排时间，享受健康生活。");
            GameLoadingView.Instance.SetTaskProgresses(
                new[] {
                    GameLoadingTaskType.ResDepFile,
                    GameLoadingTaskType.ShaderList,
                    GameLoadingTaskType.GameCritRes,
                    GameLoadingTaskType.GameInit
                },
                new[] { 0.1f, 0.1f, 0.6f, 0.2f }
            );
            GameLoadingView.Instance.SetShowNoticeState(true);  // 这个必须放在其它内容代码片段之后

            // Read only when update checking is on, and DriverVersionMgr is released right after
            // that single read; otherwise the suffix falls back to "0".
            object _localVersionContent = null;
            if (DriverConfig.isCheckUpdate) {
                _localVersionContent = DriverVersionMgr.Instance.GetLocalSvnVersion("GameVersion.assetbundle");
                DriverVersionMgr.Release();
            }
             
            if (_localVersionContent == null) {
                _localVersionContent = "0";
            }
             
            // An empty reply from the native side is replaced with a fixed default.
            string nativeVersion = NativeProxy.Instance.CommonCallNative( "UtilsManager.getVersionName", "" );
            if (nativeVersion.CompareTo("") == 0){//横屏 android会闪退
                nativeVersion = "9.0.0"; 
            }

            // The native version name plus the local version, e.g. "1.2.3" and "4567" give
            // "1.2.3.4567"; the result is handed to APM, GameDefine, the loading view and
            // DeviceInfo.
            nativeVersion = nativeVersion + "." + _localVersionContent;

            ZLogger.Warning("游戏版本号 {0}", nativeVersion);
            Zero.Plugins.Utils.ApmSystem.gameVersion = nativeVersion;
            GameDefine.GAME_VERSION = nativeVersion;
            GameLoadingView.Instance.SetVersion( nativeVersion );
            DeviceInfo.game_version = nativeVersion;

            // Reports the start of the first task before its load begins.
            EventDispatcher.TriggerEvent(GameLoadingEvent.TaskProgUpdated, GameLoadingTaskType.ResDepFile, 0f);

            // 里面有异步读取的方法
            ZLogger.Info("Begin Load DepFile");
            LoadResDepFile();
        }

        /// <summary>
        /// SimLoadRes completes through OnResDepFileLoaded, which continues the chain.
        /// </summary>
        private void LoadResDepFile() {
            ResManager.Instance.SimLoadRes(GameCommPaths.ABDepListFileResPath, OnResDepFileLoaded);
        }

        /// <summary>
        /// The chain continues even when the asset is null or not a TextAsset, in which case no
        /// dependency info is set. The as-cast yields null when the deserialized object is not that
        /// dictionary type, so SetDependInfo can receive null.
        /// </summary>
        private void OnResDepFileLoaded(Object asset) {
            if (asset != null) {
                TextAsset textAsset = asset as TextAsset;
                if (textAsset != null) {
                    var obj = SerializerUtils.BinaryDerialize(textAsset.bytes);
                    ResManager.Instance.resDepender.SetDependInfo(obj as Dictionary<string, List<string>>);
                } else {
                    ZLogger.Error("资源依赖文件数据获取错误 ({0})", asset.GetType());
                }
            }

            // Each stage closes its own task at 1 and opens the next task at 0 before starting the
            // next load.
            EventDispatcher.TriggerEvent(GameLoadingEvent.TaskProgUpdated, GameLoadingTaskType.ResDepFile, 1f);
            EventDispatcher.TriggerEvent(GameLoadingEvent.TaskProgUpdated, GameLoadingTaskType.ShaderList, 0f);

            ZLogger.Info("Begin Load Shader");
            ShaderManager.Instance.Init(OnShaderLoaded);
        }

        /// <summary>
        /// Reset in LoadAtlas; together they drive the per-atlas progress of the GameCritRes task.
        /// </summary>
        private int _atlasTotalCount;
        private int _atlasCount;

        private void OnShaderLoaded() {
            EventDispatcher.TriggerEvent(GameLoadingEvent.TaskProgUpdated, GameLoadingTaskType.ShaderList, 1f);
            EventDispatcher.TriggerEvent(GameLoadingEvent.TaskProgUpdated, GameLoadingTaskType.GameCritRes, 0f);

            ZLogger.Info("Begin Load Atlas");
            LoadAtlas();
        }

        private void LoadAtlas() {
            // Global_Common和Global_Main走遍资源目录加载
            string[] globalIconNames = { "Global_Common", "Global_Main" };
            // 所有目录下的Icon_PreSprite都加载
            string[] preinstantIconFolders = { "Icon_PreSprite" };
            // Counts one per global name and one per folder, 3 here, and expects
            // OnSingleAtlasLoaded to fire once for each.
            _atlasTotalCount = globalIconNames.Length + preinstantIconFolders.Length;
            _atlasCount = 0;
            USpriteMgr.Instance.SetAtlasBasePath("Zero/UI/Atlas/"); ;
            USpriteMgr.Instance.PrepareAtlas(globalIconNames, preinstantIconFolders, OnAtlasLoaded, OnSingleAtlasLoaded);
        }

        /// <summary>
        /// Atlases fill the first 0.6 of the GameCritRes task: after 2 of 3, 2/3*0.6 = 0.4.
        /// </summary>
        private void OnSingleAtlasLoaded() {
            _atlasCount++;
            EventDispatcher.TriggerEvent(GameLoadingEvent.TaskProgUpdated, GameLoadingTaskType.GameCritRes, _atlasCount / (float)_atlasTotalCount * 0.6f);
        }

        /// <summary>
        /// Atlases end at 0.6, PB loading moves the task to 0.7 and Lua loading to 1.
        /// </summary>
        private void OnAtlasLoaded() {
            EventDispatcher.TriggerEvent(GameLoadingEvent.TaskProgUpdated, GameLoadingTaskType.GameCritRes, 0.6f);

            ZLogger.Info("Begin Load PB");
            PBFileManager.Instance.Init(OnPBLoadHandler);
        }

        /// <summary>
        /// Moves on to Lua loading whatever result reports.
        /// </summary>
        private void OnPBLoadHandler(bool result, object param) {
            EventDispatcher.TriggerEvent(GameLoadingEvent.TaskProgUpdated, GameLoadingTaskType.GameCritRes, 0.7f);

            ZLogger.Info("Begin Load Lua");
            LuaFileManager.Instance.Init(OnLuaLoadHandler);
        }

        private void OnLuaLoadHandler(bool result, object param) {
            EventDispatcher.TriggerEvent(GameLoadingEvent.TaskProgUpdated, GameLoadingTaskType.GameCritRes, 1f);
            EventDispatcher.TriggerEvent(GameLoadingEvent.TaskProgUpdated, GameLoadingTaskType.GameInit, 0f);

            ZLogger.Info("Begin GameBaseInit");
            GameBaseInit();
        }

        /// <summary>
        /// Final stage: the Lua module is created only now, after the PB and Lua files have loaded.
        /// GameInit progress steps from 0.9 to 0.99, the loading view is shown, and StartGame is
        /// called last, once device info and screen rotation are applied.
        /// </summary>
        private void GameBaseInit() {
            ZLogger.Info("luaModule Init");

            _luaModule = new LuaModule();
            _luaModule.Init();
            this.AddModule(_luaModule, true, true, true);

            EventDispatcher.TriggerEvent(GameLoadingEvent.TaskProgUpdated, GameLoadingTaskType.GameInit, 0.9f);

            // 清理一下没有用的资源
            ResManager.Instance.Clearup();
            EventDispatcher.TriggerEvent(GameLoadingEvent.TaskProgUpdated, GameLoadingTaskType.GameInit, 0.95f);
            EventDispatcher.TriggerEvent(GameLoadingEvent.TaskProgUpdated, GameLoadingTaskType.GameInit, 0.98f);

            // Java模块初始化
            ZLogger.Info("Java and ApplyScreenRotationSetting Init");

            DevProperty.Instance.InitDeviceInfo();
            // Screen rotation is applied again here after InitDeviceInfo; StartProc applied it
            // once before.
            DeviceDepConfigMgr.Instance.ApplyScreenRotationSetting();
            EventDispatcher.TriggerEvent(GameLoadingEvent.TaskProgUpdated, GameLoadingTaskType.GameInit, 0.99f);

            GameLoadingView.Instance.SetActive(true, false);

            _luaModule.StartGame();
        }
    }
}
