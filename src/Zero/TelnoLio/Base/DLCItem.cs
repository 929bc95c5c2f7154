/*
 * Drives the download of one DLC level as a chain of coroutines. StartDLC loads that level's
 * version file. DLC() asks GameVersionMgr for the resources still to fetch and their total size,
 * then DLCDown() handles one list entry per run and starts a fresh DLCDown() when that entry
 * completes. Byte counters and the next index live on the instance, but the three callbacks are
 * static, so every instance shares them. Stop, Continue and ReSet act on this state between steps,
 * and every outcome ends in DLCUpdaterVIP.KillDLC followed by onDownloaded.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Zero;
using Zero.Plugins;
using Zero.Plugins.Base;
using Zero.Plugins.Common;
using Zero.Plugins.Utils;
using Zero.Plugins.UI;

namespace Zero.TelnoLio.Base
{
    public class DLCItem
    {
        public int dlc { get { return _dlc; } }
        /// <summary>
        /// Set false by Kill; every pending callback and step checks it and does nothing
        /// afterwards, until StartDLC sets it again.
        /// </summary>
        bool _alive = true;
        /// <summary>
        /// True while a DLCDown chain is running; Continue reads it so that it never starts a
        /// second chain beside a live one.
        /// </summary>
        bool _loading = false;
        bool _stop = false;
        int _dlc = 0;
        /// <summary>
        /// Total expected bytes, -1 until DLC() has built the list; ReSet treats -1 as "size not
        /// known yet".
        /// </summary>
        int _size = 0;
        /// <summary>
        /// Bytes finished so far, including skipped entries counted at their listed size; _index is
        /// the next entry of _list to handle.
        /// </summary>
        int _count = 0;
        int _index = 0;
        List<GameResVerEntry> _list;
        /// <summary>
        /// Static, so a StartDLC or ReSet on any instance replaces the listeners for all of them.
        /// </summary>
        static System.Action<int> _onSize;
        static System.Action<int> _onDownloaded;
        static System.Action<string,float> _onDownloadProgress;
        /// <summary>
        /// Builds the "done/total" text with a unit chosen by the total. For example, count 524288
        /// and size 2097152 give "0.50/2.00M" and progress 0.25.
        /// </summary>
        static string GenProgress(int count,int size,out float progress)
        {
            // A size of 0 or -1 yields progress 1, so an empty or unknown total never divides by
            // zero.
            progress = size > 0 ? 1f * count / size : 1f;
            if(size > 1024 * 1024)return string.Format("{0:F}/{1:F}M", count / 1024f/ 1024f, size / 1024f/ 1024f);
            if(size > 1024)return string.Format("{0:F}/{1:F}K", count / 1024f, size / 1024f);
            return string.Format("{0}/{1}B", count, size);
        }
        
        /// <summary>
        /// Resets the flags and marks the size as unknown (-1) before the version file is loaded;
        /// the callbacks given here replace the shared static ones.
        /// </summary>
        public void StartDLC(int dlc,System.Action<int> onSize, 
                                    System.Action<int> onDownloaded,
                                    System.Action<string,float> onDownloadProgress)
        {
            _dlc = dlc;
            _onSize = onSize;
            _onDownloaded = onDownloaded;
            _onDownloadProgress = onDownloadProgress;
            _alive = true;
            _loading = true;
            _size = -1;
            _stop = false;
            CoroutineHelper.Instance.StartCoroutine(DLC());
        }
        /// <summary>
        /// Attaches new listeners to a download that is already running.
        /// </summary>
        public void ReSet(System.Action<int> onSize, 
                                    System.Action<int> onDownloaded,
                                    System.Action<string,float> onDownloadProgress)
        {
            // If the size is already known, onSize is called at once and not stored, because DLC()
            // calls the size callback only once.
            if(_size > -1)
            {
                if(onSize != null)onSize(_size);
            }else{
                _onSize = onSize;
            }
            _onDownloaded = onDownloaded;
            _onDownloadProgress = onDownloadProgress;
            // Replays the current progress so a new listener sees the state at once instead of
            // waiting for the next file.
            if(_onDownloadProgress != null && _size > -1)
            {
                float progress;
                string progStr = GenProgress(_count, _size, out progress);
                _onDownloadProgress(progStr, progress);
            }
        }
        /// <summary>
        /// Only sets a flag: a file already downloading finishes and is counted, but progress
        /// reports are muted. The next DLCDown then clears _loading and ends the chain.
        /// </summary>
        public void Stop()
        {
            _stop = true;
        }
        /// <summary>
        /// Restarts the chain at the current _index only if it has ended and the item is not
        /// killed. If the chain is still running, clearing _stop is enough.
        /// </summary>
        public void Continue()
        {
            _stop = false;
            if(!_loading && _alive)
            {
                _loading = true;
                CoroutineHelper.Instance.StartCoroutine(DLCDown());
            }
        }
        /// <summary>
        /// Kill() nulls the callback fields, which is why completion paths copy _onDownloaded into
        /// a local before calling KillDLC.
        /// </summary>
        public void Kill()
        {
            _alive = false;
            _loading = false;
            _onSize = null;
            _onDownloaded = null;
            _onDownloadProgress = null;
        }
        private IEnumerator DLC()
        {
            // The path is the GameVersionPkgFilePath pattern formatted with the DLC level number.
            string filePath = string.Format(DriverCommPaths.GameVersionPkgFilePath, _dlc);
            string serverVersionContent = null;
            yield return CoroutineHelper.Instance.StartCoroutine(SimpleLoader.Load(filePath, (object loadObj)=>{
                if (loadObj != null)
                {
                    serverVersionContent = SimpleLoader.GetText(loadObj);
                    if (serverVersionContent == null)
                    {
                        ZLogger.Error("GameVersion文件数据获取错误 ({0})", loadObj.GetType());
                    }
                }
            }, null, true));
            // A Kill during the load leaves _alive false, so neither branch reports anything.
            if(serverVersionContent != null && _alive)
            {
                GameVersionMgr.Instance.InitLoadVersion(serverVersionContent);
                // Fills _list and _size and also passes whether this level is the highest DLC.
                GameVersionMgr.Instance.CollectNeedToUpdateGameReses(out _list,out _size,_dlc, _dlc == DLCUpdaterVIP.GetMaxDLC());
                _count = 0;
                _index = 0;
                if(_onSize != null)
                {
                    // The size callback is one-shot: it is cleared before it is called, so it
                    // fires only once.
                    System.Action<int> onSize = _onSize;
                    _onSize = null;
                    onSize(_size);
                }
                if(_onDownloadProgress != null)
                {
                    float progress;
                    string progStr = GenProgress(_count, _size, out progress);
                    _onDownloadProgress(progStr, progress);
                }
                CoroutineHelper.Instance.StartCoroutine(DLCDown());
            }else{
                // A failed load or unreadable text ends the item with code 4.
                if(_alive)
                {
                    System.Action<int> onDownloaded = _onDownloaded;
                    DLCUpdaterVIP.KillDLC();
                    if (onDownloaded != null)onDownloaded(4);
                }
            }
            yield return true;
        }

        private IEnumerator DLCDown()
        {
            // Stop takes effect here: a stopped chain clears _loading and returns without handling
            // another entry.
            if(_loading && _stop)_loading = false;
            if(_alive && _loading)
            {
                // Each run handles _list[_index]; the run after the last entry takes the
                // completion branch.
                if(_index < _list.Count)
                {
                    GameResVerEntry resEntry = _list[_index];
                    int fileByteSize = resEntry.byteSize;
                    // Runs when a file has been written. If the real length differs from the
                    // listed size, the total is corrected. For example, a 1000-byte entry that
                    // arrives as 1200 bytes adds 200 to _size and 1200 to _count.
                    System.Action<byte[]> onFileDownloaded = (content)=>{
                        if(_alive)
                        {
                            int contentSize = Mathf.FloorToInt(content.Length);
                            if(fileByteSize != contentSize)
                            {
                                ZLogger.Warning("下载的文件与版本信息中的文件大小不一致：filePath：{0}，下载大小：{1}，版本信息中的大小：{2}",resEntry.filePath,contentSize,fileByteSize);
                                _size += contentSize - fileByteSize;
                            }
                            _count += contentSize;
                            if(!_stop)
                            {
                                if(_onDownloadProgress != null)
                                {
                                    float progress;
                                    string progStr = GenProgress(_count, _size, out progress);
                                    _onDownloadProgress(progStr, progress);
                                }
                            }
                            // The next entry is started only from this handler, so files download
                            // strictly one after another.
                            _index++;
                            CoroutineHelper.Instance.StartCoroutine(DLCDown());
                        }
                    };
                    bool upToDate = false;
                    // RT_NECESSARY and RT_NULL entries are always downloaded. Other types are
                    // skipped when IsNeedToUpdateWithServerEntry says the local copy needs no
                    // update.
                    if(resEntry.resType != GameResVerEntry.RT_NECESSARY && 
                        resEntry.resType != GameResVerEntry.RT_NULL)
                    {
                        if(!GameVersionMgr.Instance.IsNeedToUpdateWithServerEntry(resEntry.filePath,resEntry))
                        {
                            upToDate = true;
                        }
                    }
                    if(!upToDate)
                    {
                        CoroutineHelper.Instance.StartCoroutine(GameUpdater.UpdateFile(resEntry.filePath,
                                                                                       onFileDownloaded,
                                                                                       (failedReason)=>{
                                                                                           if(_alive)
                                                                                           {
                                                                                               var onDownloaded = _onDownloaded;
                                                                                               DLCUpdaterVIP.KillDLC();
                                                                                               if (onDownloaded != null)onDownloaded(failedReason);
                                                                                           }
                                                                                       },
                                                                                       (progress)=>{
                                                                                           if(_alive)
                                                                                           {
                                                                                               if(!_stop)
                                                                                               {
                                                                                                   if(_onDownloadProgress != null)
                                                                                                   {
                                                                                                       float totalProgress;
                                                                                                       // Shows partial progress as the finished bytes plus
                                                                                                       // this file's fraction of its listed size; for
                                                                                                       // example, 4000 done and 0.5 of a 2000-byte file
                                                                                                       // gives 5000.
                                                                                                       string progStr = GenProgress(_count + Mathf.FloorToInt(progress * resEntry.byteSize), _size, out totalProgress);
                                                                                                       _onDownloadProgress(progStr, totalProgress);
                                                                                                   }
                                                                                               }
                                                                                           }
                                                                                       }));
                    }else
                    {
                        // StartCoroutine runs a coroutine up to its first yield at once, so this
                        // frame wait keeps a long run of skipped entries from nesting inside one
                        // frame.
                        yield return null;
                        _count += fileByteSize;
                        if(!_stop)
                        {
                            if(_onDownloadProgress != null)
                            {
                                float progress;
                                string progStr = GenProgress(_count, _size, out progress);
                                _onDownloadProgress(progStr, progress);
                            }
                        }
                        _index++;
                        CoroutineHelper.Instance.StartCoroutine(DLCDown());
                    }
                }else{
                    // All entries are done: the DLC level is recorded in the config and the load
                    // is marked done before success is reported.
                    GameVersionMgr.Instance.MarkConfig("dlcVersion", _dlc.ToString());
                    GameVersionMgr.Instance.MarkLoadDone();
                    if(_onDownloadProgress != null)
                    {
                        float progress;
                        // Reports _size/_size so the final progress is exactly 1 even if the
                        // counts drifted.
                        string progStr = GenProgress(_size, _size, out progress);
                        _onDownloadProgress(progStr, progress);
                    }
                    
                    System.Action<int> onDownloaded = _onDownloaded;
                    DLCUpdaterVIP.KillDLC();
                    if (onDownloaded != null)onDownloaded(DLCUpdaterVIP.DLC_DownloadOK);
                }
            }
            yield return true;
        }
    }
}
