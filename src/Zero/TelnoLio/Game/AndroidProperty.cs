/*
 * Android implementation of DevProperty. Each query calls a named UtilsManager method through
 * NativeProxy.Instance.CommonCallNative, passes its arguments as a bracketed string and parses the
 * string that comes back. The void methods store what they read in DeviceInfo, while the others
 * return it. Most methods check Application.platform first and return a fallback on other
 * platforms. NativeProxy.Init must have run before any native call here, because
 * NativeProxy.Instance is null until then.
 */
namespace Zero.TelnoLio.Game
{
    using UnityEngine;
    using Zero.TelnoLio.Base;
    using Zero.Plugins.Utils;
    using Zero.Plugins.Extend;
    using System;

    public class AndroidProperty : DevProperty
    {
        /// <summary>
        /// 请求电信平台，让游戏重启
        /// </summary>
        /// <param name="delayTime"></param>
        public override int RestartGame(long delayTime)
        {
            int retInt = -1;
            if (Application.platform == RuntimePlatform.Android)
            {
                // Wraps the delay as a one-element list: 3000 becomes "[3000]".
                string argStr = "[" + delayTime + "]";
                try
                {
                    // A reply that isn't an integer makes int.Parse throw; the catch turns that
                    // into -1, the same value returned on other platforms.
                    retInt = int.Parse(NativeProxy.Instance.CommonCallNative("UtilsManager.restartGame", argStr));
                }
                catch(Exception e)
                {
                    ZLogger.Error("RestartGame Error ({0})", new object[] { e.Message });
                    retInt = -1;
                }                                
            }
            return retInt;
        }

        public override bool IsOpenRotationSetting()
        {            
            bool isOpen = false;
            string retStr = "";
            if (Application.platform == RuntimePlatform.Android)
            {
                retStr = NativeProxy.Instance.CommonCallNative("UtilsManager.getRotationSetting", "");
            }
            // Only the exact reply "true" counts as open. Any other text, or no native call at all
            // on other platforms, gives false.
            isOpen = (("true" == retStr) ? true : false);
            // Logged at warning level on every call, with both the parsed flag and the raw reply.
            ZLogger.Warning("系统是否开启了屏幕旋转：{0}，字符串：{1}", new object[] { isOpen, retStr });
            return isOpen;
        }

        #region 大部分是提供给Android原生调用的方法

        /// <summary>
        /// 首次立即获取电池电量信息
        /// </summary>
        public override void FirstGetBattery()
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                // The reply is discarded; DeviceInfo's battery values are set by NativeProxy's
                // battery callbacks instead.
                NativeProxy.Instance.CommonCallNative("UtilsManager.firstGetBattery", "");
            }
        }

        /// <summary>
        /// 获取wifi的名字，速度，信号强度信息
        /// </summary>
        public override void GetWifiInfo()
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                string retStr = NativeProxy.Instance.CommonCallNative("UtilsManager.getWifiInfo", "");
                // The name can itself contain colons, so only the last two fields are read as
                // numbers: "Home:Net:72:-55" gives name "Home:Net", speed 72 and strength -55.
                string[] strs = retStr.Split(':');
                int n = strs.Length;
                // Without Wi-Fi there is no name, speed and strength to read.
                if (n < 3) return;
                DeviceInfo.WifiName = string.Join(":", strs, 0, n - 2);
                // A speed or strength that isn't a number makes int.Parse throw, and nothing in
                // this method catches it.
                DeviceInfo.WifiSpeed = int.Parse(strs[n - 2]);
                DeviceInfo.WifiStrength = int.Parse(strs[n - 1]);
            }
        }

        /// <summary>
        /// 获取手机运营商
        /// </summary>
        public override void GetMobileInfo()
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                string retStr = NativeProxy.Instance.CommonCallNative("UtilsManager.getMobileInfo", "");
                // The raw reply is stored without any parsing.
                DeviceInfo.mno = retStr;
            }
        }

        /// <summary>
        /// 获取当前的联网状态类型：WIFI、4G、3G、2G、未知的连接、没有连接、未知
        /// </summary>
        public override void GetNetWorkStatus()
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                string retStr = NativeProxy.Instance.CommonCallNative("UtilsManager.getNetworkStatus", "");
                // The reply is a numeric network-type code; a reply that isn't a number throws.
                DeviceInfo.SetNetWorkType(int.Parse(retStr));
            }
        }
               

        /// <summary>
        /// 获取手机CPU 当前频率
        /// </summary>
        public override int GetCurCpuFreq()
        {
            // On other platforms this override returns 0, whereas the base class returns -1.
            if (Application.platform != RuntimePlatform.Android)
                return 0;
            string retStr = NativeProxy.Instance.CommonCallNative("UtilsManager.getCurCpuFreq", "");
            return int.Parse(retStr);
        }
        /// <summary>
        /// CPU 最小频率
        /// </summary>
        public override int GetMinCpuFreq()
        {
            if (Application.platform != RuntimePlatform.Android)
                return 0;
            string retStr = NativeProxy.Instance.CommonCallNative("UtilsManager.getMinCpuFreq", "");
            return int.Parse(retStr);
        }
        /// <summary>
        /// CPU 最大频率
        /// </summary>
        public override int GetMaxCpuFreq()
        {
            if (Application.platform != RuntimePlatform.Android)
                return 0;
            string retStr = NativeProxy.Instance.CommonCallNative("UtilsManager.getMaxCpuFreq", "");
            return int.Parse(retStr);
        }
        /// <summary>
        /// 获取CPU的名字
        /// </summary>
        public override string GetCpuName()
        {
            // Unlike the methods around it, this one calls native code on every platform.
            string retStr = NativeProxy.Instance.CommonCallNative("UtilsManager.getCpuName", "");
            return retStr;
        }
        /// <summary>
        /// 剩余内存
        /// </summary>
        public override int GetFreeMem()
        {
            if (Application.platform != RuntimePlatform.Android)
                return 0;
            string retStr = NativeProxy.Instance.CommonCallNative("UtilsManager.getFreeMem", "");
            return int.Parse(retStr);
        }
        /// <summary>
        /// App 占用总内存(MB)
        /// </summary>
        public override int GetTotalPrivateDirtyMem()
        {
            if (Application.platform != RuntimePlatform.Android)
                return 0;
            string retStr = NativeProxy.Instance.CommonCallNative("UtilsManager.getTotalPrivateDirtyMem", "");
            // Integer division truncates: a reply of "204800" yields 200.
            int retInt = int.Parse(retStr) / 1024;
            return retInt;
        }

        #endregion

    }
}
