/*
 * Downloads update content from the configured update URLs, checks it against the version
 * GameVersionMgr expects, and writes it under FileUtils.resRoot. DownloadPkgAndUpdate fetches a
 * zip package, extracts it and applies the version list inside it; UpdateFile fetches one
 * resource, writes it and marks it updated. Both make a single attempt, report only through
 * callbacks, and end with one final yield. UpdateFile reports failure as a bit set built from the
 * three reason constants and also passes each failure to the optional simLogRespond hook.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Zero.Plugins.Common;
using Zero.Plugins.Utils;


#region Resource Updater

namespace Zero.TelnoLio.Base
{
    public static class GameUpdater
    {
        /// <summary>
        /// These are bit positions, not codes: UpdateFile ORs in 1 &lt;&lt; reason, giving 2 for a
        /// failed file write, 4 for a failed version check and 8 for a failed download.
        /// </summary>
        public const int CreateFileFailed = 1;
        public const int MD5CheckFailed = 2;
        public const int DownloadFailed = 3;
        
        /// <summary>
        /// 下载pkg文件并解压
        /// </summary>
        /// <param name="pkgFilePath"> pkg文件数据：文件名，以及其压缩包的版本</param>
        /// <param name="onProgress">progress, downloadProg </param>
        public static IEnumerator DownloadPkgAndUpdate(string pkgFilePath, 
                                                       System.Action<string> onFinished,
                                                       System.Action onFailed,
                                                       System.Action<float, float> onProgress)
        {
            // The loop condition allows exactly one attempt; isPkgDownloaded decides whether
            // extraction follows.
            int triedCount = 0;

            bool isPkgDownloaded = false;

            System.IO.MemoryStream pkgMS = null;

            // Three phase values, each from 0 to 1, combined by onCallProgressCB into one overall
            // value.
            float downloadCurProg = 0.0f;
            float extractAllCurProg = 0.0f;
            float verUpdateCurProg = 0.0f;
            System.Action onCallProgressCB = () =>
            {
                if (null != onProgress)
                {
                    // Weights download 70%, extraction 20% and version update 10%. For example, a
                    // finished download with extraction half done gives 0.7 + 0.1 = 0.8. The
                    // second argument carries the download phase alone.
                    float prog = downloadCurProg * 0.7f + extractAllCurProg * 0.2f + verUpdateCurProg * 0.1f;
                    onProgress(prog, downloadCurProg);
                }
            };
            while (triedCount < 1)
            {
                string url = DriverConfig.urlList.updatePacakgeUrl + "/" + pkgFilePath;

                // pkg下载
                yield return CoroutineHelper.Instance.StartCoroutine(
                    SimpleDownloader.DownloadURFile(url, GameVersionMgr.Instance.GetLoadVersion(pkgFilePath), (downOK, www) =>
                    {
                        if (downOK)
                        {
                            byte[] pkgContent = www.bytes;
                            // A version computed from the bytes must equal the one GameVersionMgr
                            // expects for this path; on mismatch the package is logged and
                            // isPkgDownloaded stays false.
                            var file_dataVer = GameVersionEntryUtils.GenVersion(pkgContent);

                            if (GameVersionMgr.Instance.IsTheSameVersionWithLoad(pkgFilePath, file_dataVer))
                            {
                                isPkgDownloaded = true;
                                downloadCurProg = 1.0f;
                                onCallProgressCB();

                                // The bytes are kept in memory and used for extraction after the
                                // download loop.
                                pkgMS = new System.IO.MemoryStream(www.bytes);
                            }else{
                                var serverVersion = GameVersionMgr.Instance.GetLoadVersion(pkgFilePath);
                                ZLogger.Error("GameUpdater [{0}]: Download Pkg MD5 Not Pass ({1}({2}/{3}))", triedCount + 1, www.url,file_dataVer,serverVersion);
                            }
                        }
                        else
                        {
                            ZLogger.Error("GameUpdater [{0}]: Download Failed ({1})", triedCount + 1, www.url);
                        }
                    }, (progress) =>
                    {
                        downloadCurProg = progress;
                        onCallProgressCB();
                    })
                );
                if (isPkgDownloaded) break;
                triedCount++;
            }

            //更新文件，直接解压到指定位置
            if (isPkgDownloaded)
            {
                // An exception anywhere in extraction or the version update calls onFailed instead
                // of onFinished.
                try
                {
                    Ionic.Zip.ZipFile zipRead = Ionic.Zip.ZipFile.Read(pkgMS);
                    // The package's version list is the entry named like the zip with ".txt", for
                    // example "pkg/p1.zip" becomes "pkg/p1.txt"; Replace changes every ".zip" in
                    // the path.
                    string verPath = pkgFilePath.Replace(".zip", ".txt");

                    var extractOption = new Dictionary<string, bool>();
                    extractOption.Add(verPath,true);

                    zipRead.ExtractAllEx(FileUtils.resRoot, (progress) =>
                    {
                        extractAllCurProg = progress;
                        onCallProgressCB();
                    }, extractOption);
                    //版本更新
                    string zipReadTxtVer = DotNetZipExtensions.GetEntryStrContent(zipRead, verPath);
                    // The version text is read from the zip itself, so local versions follow the
                    // package contents.
                    GameVersionMgr.Instance.UpdateResVersByStr(zipReadTxtVer);
                    // The version step reports 0.8 after updating versions and 1.0 after marking
                    // the package, so the overall value reaches 1 only at the end.
                    verUpdateCurProg = 0.8f;
                    onCallProgressCB();
                    GameVersionMgr.Instance.MarkPkgUpdated(pkgFilePath);
                    verUpdateCurProg = 1.0f;
                    onCallProgressCB();

                    if (null != onFinished) onFinished(pkgFilePath);
                }
                catch (Exception e)
                {
                    ZLogger.Error("GameUpdater: {0} Pkg ExtractAllEx Error ({1})", pkgFilePath, e.Message);
                    if (null != onFailed) onFailed();
                }
            }
            else
            {
                if (null != onFailed) onFailed();
            }

            yield return true;
        }


        /// <summary>
        /// Downloads one resource, checks its version, writes it below resRoot and marks it
        /// updated. onDownloaded gets the file bytes; onDownloadFailed gets the failure bit set.
        /// </summary>
        public static IEnumerator UpdateFile(string filePath, 
                                             Action<byte[]> onDownloaded,
                                             Action<int> onDownloadFailed,
                                             Action<float> onDownloadProgress)
        {
            int triedCount = 0;
            // Collects 1 << reason bits. With one attempt a single bit is set, for example 4 after
            // a failed version check.
            int failedReason = 0;
            bool isFinished = false;
            while (triedCount < 1)
            {
                string url = DriverConfig.urlList.updateUrl + "/" + filePath;

                yield return CoroutineHelper.Instance.StartCoroutine(
                    SimpleDownloader.DownloadURFile(url, GameVersionMgr.Instance.GetLoadVersion(filePath), (downOK, www) =>
                    {
                        if (downOK)
                        {
                            byte[] fileContent = www.bytes;
                            var file_dataVer = GameVersionEntryUtils.GenVersion(fileContent);
                            if (GameVersionMgr.Instance.IsTheSameVersionWithLoad(filePath, file_dataVer))
                            {
                                string writePath = FileUtils.resRoot + "/" + filePath;
                                // A path with a dot-only parent segment is never written and
                                // counts as a failed file write, like a failed CreateBinFile.
                                if(!HasParentSegment(filePath) && FileUtils.CreateBinFile(writePath, fileContent))
                                {
                                    GameVersionMgr.Instance.MarkUpdated(filePath);
                                    if (null != onDownloaded) onDownloaded(fileContent);
                                    isFinished = true;
                                }else{
                                    if (GameUpdater.simLogRespond != null)
                                    {
                                        GameUpdater.simLogRespond(LogRespondData.RES_WRITE_FAILED, string.Format("url={0} localFilePath={1}", www.url, writePath));
                                    }
                                    ZLogger.Error("GameUpdater [{0}]: CreateBinFile Failed ({1}",triedCount + 1, www.url);
                                    failedReason |= 1 << CreateFileFailed;
                                }
                            }
                            else
                            {
                                var serverVersion = GameVersionMgr.Instance.GetLoadVersion(filePath);
                                if (GameUpdater.simLogRespond != null)
                                {
                                    GameUpdater.simLogRespond(LogRespondData.RES_MD5CHECK_FAILED, string.Format("url={0} localVersion={1} serverVersion={2}", www.url, file_dataVer, serverVersion));
                                }
                                ZLogger.Error("GameUpdater [{0}]: Download File MD5 Not Pass ({1}({2}/{3}))", triedCount + 1, www.url,file_dataVer,serverVersion);
                                failedReason |= 1 << MD5CheckFailed;
                            }
                        }
                        else
                        {
                            if (GameUpdater.simLogRespond != null)
                            {
                                GameUpdater.simLogRespond(LogRespondData.RES_DOWNLOAD_FAILED, string.Format("url={0} error={1}", www.url, www.error));
                            }
                            ZLogger.Error("GameUpdater [{0}]: Download Failed ({1})", triedCount + 1, www.url);
                            failedReason |= 1 << DownloadFailed;
                        }
                    },
                    (progress) =>
                    {
                        if(null != onDownloadProgress) onDownloadProgress(progress);
                    })
                );
                // isFinished is set only after the write and MarkUpdated succeed, so
                // onDownloadFailed fires in every other case.
                if (isFinished) break;
                triedCount++;
            }

            if (!isFinished)
            {
                if (null != onDownloadFailed) onDownloadFailed(failedReason);
            }

            yield return true;
        }

        /// <summary>
        /// True when a segment split on '/' or '\' is made only of dots and whitespace and has at
        /// least two dots. For example, "a/../b" is true, while "a/./b" and "a/..b" are false; null
        /// or empty gives false.
        /// </summary>
        private static bool HasParentSegment(string relPath)
        {
            if (string.IsNullOrEmpty(relPath)) return false;
            foreach (string part in relPath.Split('/', '\\'))
            {
                if (part.Trim().Trim('.').Length == 0 && part.Contains("..")) return true;
            }
            return false;
        }

        #region 热更新返回
        /// <summary>
        /// Optional report hook. When null, failures are only logged through ZLogger.
        /// </summary>
        public static Zero.Plugins.Utils.LogRespondData.SimLogRespond simLogRespond = null;
        #endregion
    }
}

#endregion
