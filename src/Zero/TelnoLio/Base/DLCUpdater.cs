/*
 * Downloads a numbered DLC package as one active coroutine whose state lives in static fields.
 * DownloadDLC starts StartToUpdate for a new number, or only re-attaches callbacks when that
 * number is already loading. StartToUpdate reads the package's version file, gets the list of
 * files and the total size, reports the size once, then fetches the files one at a time, pausing
 * between files while held. It finishes by recording dlcVersion and passing one of the three
 * status codes to onDownloaded. ShutDownloadDLC clears the callbacks, so each finishing path
 * copies onDownloaded before shutting down and then calls the copy. CalcDLCSize runs a separate
 * coroutine that only measures the size.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Ionic.Zip;
using UnityEngine;
using Zero.Plugins.Common;
using Zero.Plugins.IO;
using Zero.Plugins.Security;
using Zero.Plugins.Updater;
using Zero.Plugins.Utils;
using Zero.TelnoLio.Base;
using Zero.TelnoLio.Game;
using Zero.TelnoLio.Loader;

namespace Zero.TelnoLio.Base
{
    public static class DLCUpdater
    {
        /// <summary>
        /// Status codes passed to onDownloaded: success, a file failed, or the version file could
        /// not be read.
        /// </summary>
        public const int DLC_DownloadOK = 0;
        public const int DLC_DownloadFailed = 1;
        public const int DLC_NoVersion = 2;

        private static Coroutine _download;
        private static Coroutine _calc;
        private static bool _loading;
        private static int _loadDLC;
        /// <summary>
        /// Total bytes of the running package, or -1 while its version file is still unread.
        /// </summary>
        private static int _loadSize;
        /// <summary>
        /// Incremented by each StartToUpdate so that file callbacks can tell whether they belong to
        /// the current run.
        /// </summary>
        private static int _downloadId;
        /// <summary>
        /// Checked only before each file starts, so a hold takes effect at the next file boundary
        /// and never inside one.
        /// </summary>
        private static bool _hold;
        private static Action<int> _onSize;
        private static Action<int> _onDownloaded;
        private static Action<string, float> _onDownloadProgress;

        public static bool loading => _loading;

        public static int GetCurrentDLC()
        {
            var value = GameVersionMgr.Instance.GetLocalConfigValue("dlcVersion");
            if (value != null)
                return Convert.ToInt32(value);
            return 0;
        }

        public static bool IsWIFI()
        {
            return DeviceInfo.GetNetWorkType() == "WIFI";
        }

        /// <summary>
        /// The loaded gameVersionNum minus one; for example, 5 gives 4. A missing value gives 0.
        /// </summary>
        public static int GetMaxDLC()
        {
            var value = GameVersionMgr.Instance.GetLoadConfigValue("gameVersionNum");
            if (value != null)
                return Convert.ToInt32(value) - 1;
            return 0;
        }

        public static void TestDownloadDLC(int dlc)
        {
            ZLogger.Error("下载DLC更新包 {0}", dlc);
            DownloadDLC(
                dlc,
                size => { },
                state =>
                {
                    if (state == DLC_DownloadOK)
                    {
                        ZLogger.Error("下载DLC更新包成功 {0}", dlc);
                        NativeProxy.Instance.showConfirm("提示", "更新文件成功", "确定");
                    }
                    else
                    {
                        ZLogger.Error("下载DLC更新包失败 {0} : {1}", dlc, state);
                        NativeProxy.Instance.showConfirm("提示", "更新文件失败", "重试", "退出",
                            () => { TestDownloadDLC(dlc); },
                            NativeProxy.Instance.exit);
                    }
                },
                (str, progress) => { ZLogger.Warning("更新进度 {0} {1}", str, progress); }
            );
        }

        public static void DownloadDLC(int dlc, Action<int> onSize, Action<int> onDownloaded, Action<string, float> onDownloadProgress)
        {
            // _loadDLC is 0 whenever nothing is loading, because ShutDownloadDLC resets it.
            if (dlc != _loadDLC)
            {
                // Must come before the fields are set, because ShutDownloadDLC nulls the callbacks
                // and sets _hold, which would undo the new values.
                ShutDownloadDLC();
                _hold = false;
                _loadDLC = dlc;
                _loadSize = -1;
                _onSize = onSize;
                _onDownloaded = onDownloaded;
                _onDownloadProgress = onDownloadProgress;
                // Unity runs the coroutine up to its first yield inside StartCoroutine, so
                // _loading is already true when this returns.
                _download = CoroutineHelper.Instance.StartCoroutine(StartToUpdate(dlc));
            }
            else
            {
                // Same package already in flight: the size goes straight to the caller if it is
                // known, and the completion and progress callbacks are replaced.
                _hold = false;
                if (onSize != null && _loadSize != -1) onSize(_loadSize);
                _onDownloaded = onDownloaded;
                _onDownloadProgress = onDownloadProgress;
            }
        }

        public static void CalcDLCSize(int dlc, Action<int> onSize)
        {
            // Only one size calculation runs at a time; a new request stops the previous one.
            if (_calc != null) CoroutineHelper.Instance.StopCoroutine(_calc);
            _calc = CoroutineHelper.Instance.StartCoroutine(StartToCalcSize(dlc, onSize));
        }

        public static void StopCalc()
        {
            if (_calc != null)
            {
                CoroutineHelper.Instance.StopCoroutine(_calc);
                _calc = null;
            }
        }

        public static void HoldDownload()
        {
            _hold = true;
        }

        public static void ResumeDownload()
        {
            _hold = false;
        }

        public static void ShutDownloadDLC()
        {
            if (_loading)
            {
                CoroutineHelper.Instance.StopCoroutine(_download);
                _loadDLC = 0;
                // _hold is left true here, and DownloadDLC clears it when it starts again.
                _hold = true;
                _loading = false;
                _download = null;
                _onSize = null;
                _onDownloaded = null;
                _onDownloadProgress = null;
            }
        }

        /// <summary>
        /// Progress is count/size as a float. For example, count 1572864 and size 3145728 give
        /// "1.50/3.00M" and 0.5. A size of 0 (nothing to download) gives 1.
        /// </summary>
        private static string GenProgress(int count, int size, out float progress)
        {
            progress = size > 0 ? 1f * count / size : 1f;

            // Units are picked from size, not count; for example, size 2048 with count 512 gives
            // "0.50/2.00K".
            if (size > 1024 * 1024) return $"{count / 1024.0f / 1024.0f:F}/{size / 1024.0f / 1024.0f:F}M";
            if (size > 1024) return $"{count / 1024.0f:F}/{size / 1024.0f:F}K";
            return $"{count}/{size}B";
        }

        /// <summary>
        /// Uses the same GameVersionMgr calls as StartToUpdate but downloads nothing. onSize
        /// receives the total, or -1 if the version file gave no text.
        /// </summary>
        private static IEnumerator StartToCalcSize(int dlc, Action<int> onSize)
        {
            var path = string.Format(DriverCommPaths.GameVersionPkgFilePath, dlc);
            string serverVersionContent = null;
            yield return CoroutineHelper.Instance.StartCoroutine(
                SimpleLoader.Load(
                    path,
                    obj =>
                    {
                        if (obj != null)
                        {
                            serverVersionContent = SimpleLoader.GetText(obj);
                            if (serverVersionContent == null)
                            {
                                ZLogger.Error("GameVersion文件数据获取错误 ({0})", obj.GetType());
                            }
                        }
                    }
                )
            );

            if (serverVersionContent != null)
            {
                GameVersionMgr.Instance.InitLoadVersion(serverVersionContent);
                GameVersionMgr.Instance.CollectNeedToUpdateGameReses(out var outLoadItems,out var totalSize);

                if (onSize != null) onSize(totalSize);
            }
            else
            {
                if (onSize != null) onSize(-1);
            }
        }

        /// <summary>
        /// Coroutine behind DownloadDLC: it loads the version file, reports size and progress,
        /// downloads each listed file in order, and ends through ShutDownloadDLC with a status
        /// code.
        /// </summary>
        private static IEnumerator StartToUpdate(int dlc)
        {
            _loading = true;
            // Files still in flight from a download shut down before this one see another id and
            // stay silent.
            var id = ++_downloadId;
            ZLogger.Error("StartToUpdate ({0})", dlc);
            var path = string.Format(DriverCommPaths.GameVersionPkgFilePath, dlc);
            string serverVersionContent = null;
            yield return CoroutineHelper.Instance.StartCoroutine(
                SimpleLoader.Load(
                    path,
                    obj =>
                    {
                        if (obj != null)
                        {
                            serverVersionContent = SimpleLoader.GetText(obj);
                            if (serverVersionContent == null)
                            {
                                ZLogger.Error("GameVersion文件数据获取错误 ({0})", obj.GetType());
                            }
                        }
                    }
                )
            );
            if (serverVersionContent != null)
            {
                var count = 0;

                GameVersionMgr.Instance.InitLoadVersion(serverVersionContent);
                GameVersionMgr.Instance.CollectNeedToUpdateGameReses(out var outLoadItems,out var size);

                // Stored so that a later DownloadDLC call for the same package can report the size
                // without waiting.
                _loadSize = size;
                if (_onSize != null)
                {
                    // Size is reported once: the field is cleared before the call.
                    var onSize = _onSize;
                    _onSize = null;
                    onSize(size);
                }

                if (_onDownloadProgress != null)
                {
                    float progress;
                    // First report, with count 0, gives "0/…" and progress 0, or progress 1 when
                    // size is 0.
                    var strProgress = GenProgress(count, size, out progress);
                    _onDownloadProgress(strProgress, progress);
                } 

                for (var i = 0; i < outLoadItems.Count; i++)
                {
                    while (_hold)
                    {
                        yield return null;
                    }

                    // Stops the loop if the download was shut down while it waited on the hold.
                    if (!_loading) break;

                    var resEntry = outLoadItems[i];

                    var fileSize = resEntry.byteSize;

                    // Local flag cleared by either the success or the failure callback; the wait
                    // below keeps the files strictly sequential.
                    var loading = true;

                    CoroutineHelper.Instance.StartCoroutine(
                        GameUpdater.UpdateFile(resEntry.filePath,
                            content =>
                            {
                                if (id != _downloadId) return;
                                var reallySize = Mathf.FloorToInt(content.Length);

                                if (fileSize != reallySize)
                                {
                                    ZLogger.Warning("下载的文件与版本信息中的文件大小不一致：filePath：{0}，下载大小：{1}，版本信息中的大小：{2}",
                                        resEntry.filePath, reallySize, fileSize);
                                    // Keeps the total consistent with the bytes actually received.
                                    // For example, a file listed as 1000 bytes that arrives as
                                    // 1200 raises size by 200.
                                    size += reallySize - fileSize;
                                }

                                count += reallySize;
                                if (_onDownloadProgress != null)
                                {
                                    float progress;
                                    var strProgress = GenProgress(count, size, out progress);
                                    _onDownloadProgress(strProgress, progress);
                                }

                                loading = false;
                            },
                            state =>
                            {
                                // Any failed file ends the whole package: callbacks are dropped,
                                // the coroutine is stopped, and onDownloaded receives
                                // DLC_DownloadFailed.
                                if (id != _downloadId) return;
                                var onDownloaded = _onDownloaded;
                                ShutDownloadDLC();
                                if (onDownloaded != null) onDownloaded(DLC_DownloadFailed);
                                loading = false;
                            },
                            progress =>
                            {
                                if (id != _downloadId) return;
                                if (_onDownloadProgress != null)
                                {
                                    float totalProgress;
                                    var strProgress =
                                        GenProgress(count + Mathf.FloorToInt(progress * resEntry.byteSize), size,
                                            out totalProgress);
                                    _onDownloadProgress(strProgress, totalProgress);
                                }
                            }
                        )
                    );

                    while (loading)
                    {
                        yield return null;
                    }
                }

                // Reached with _loading still true only if every file finished without a shutdown.
                // Only then is dlcVersion written, which is what GetCurrentDLC later reads.
                if (_loading)
                {
                    GameVersionMgr.Instance.MarkConfig("dlcVersion", dlc.ToString());
                    var onDownloaded = _onDownloaded;
                    ShutDownloadDLC();
                    if (onDownloaded != null) onDownloaded(DLC_DownloadOK);
                }
            }
            else
            {
                // The version file could not be read, so nothing was downloaded and the status is
                // DLC_NoVersion.
                var onDownloaded = _onDownloaded;
                ShutDownloadDLC();
                if (onDownloaded != null) onDownloaded(DLC_NoVersion);
            }
        }
    }
}
