/*
 * Keeps at most one DLCItem as the active DLC download and forwards calls to it. DownloadDLC hands
 * the existing item new callbacks when it is for the same number; otherwise it kills that item and
 * starts a new one. KillDLC drops the item, while Stop and Continue pass through to it. The
 * version helpers parse with int.TryParse, so missing or malformed values give 0.
 */
using System;
using Ionic.Zip;
using UnityEngine;
using Zero.Plugins.Common;
using Zero.Plugins.IO;
using Zero.Plugins.Security;
using Zero.Plugins.Updater;
using Zero.Plugins.Utils;
using Zero.TelnoLio.Base;
using Zero.TelnoLio.Loader;
using Zero.TelnoLio.Game;

namespace Zero.TelnoLio.Base
{
    public static class DLCUpdaterVIP
    {
        public const int DLC_DownloadOK = 0;

        /// <summary>
        /// Null when no download is held.
        /// </summary>
        static DLCItem _item;

        public static int GetCurrentDLC()
        {
            var value = GameVersionMgr.Instance.GetLocalConfigValue("dlcVersion");
            var dlc = 0;
            // A missing or non-numeric value leaves dlc at 0.
            int.TryParse(value, out dlc);
            return dlc;
        }

        public static bool IsWIFI()
        {
            return DeviceInfo.GetNetWorkType() == "WIFI";
        }

        public static int GetMaxDLC()
        {
            var value = GameVersionMgr.Instance.GetLoadConfigValue("gameVersionNum");
            var dlc = 0;
            int.TryParse(value, out dlc);
            // For example, 5 gives 4; 0 or an unparsable value stays 0, so the result is never
            // negative.
            if (dlc > 0) dlc--;
            return dlc;
        }

        /// <summary>
        /// Reports only whether an item is held, not what that item is doing.
        /// </summary>
        public static bool loading => _item != null;

        public static void DownloadDLC(int dlc, Action<int> onSize, Action<int> onDownloaded, Action<string, float> onDownloadProgress)
        {
            if (_item != null)
            {
                if (_item.dlc == dlc)
                {
                    _item.ReSet(onSize, onDownloaded, onDownloadProgress);
                }
                else
                {
                    _item.Kill();
                    _item = new DLCItem();
                    _item.StartDLC(dlc, onSize, onDownloaded, onDownloadProgress);
                }
            }
            else
            {
                _item = new DLCItem();
                _item.StartDLC(dlc, onSize, onDownloaded, onDownloadProgress);
            }
        }

        public static void KillDLC()
        {
            if (_item != null)
            {
                _item.Kill();
                _item = null;
            }
        }

        public static void Stop()
        {
            // Keeps the item, unlike KillDLC, so Continue can pick it up again.
            if (_item != null) _item.Stop();
        }

        public static void Continue()
        {
            if (_item != null) _item.Continue();
        }
    }
}
