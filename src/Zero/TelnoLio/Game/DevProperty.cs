/*
 * Abstract source of device facts, with a singleton that is created lazily and is always an
 * AndroidProperty. The virtual methods here are fallbacks for subclasses to replace: -1 for
 * numbers, "unknown" for the CPU name, false for the rotation setting and no-ops for the refresh
 * methods. GetTotalPrivateDirtyMem is the exception and reads Unity's profiler. InitDeviceInfo
 * runs the refresh methods in turn so that DeviceInfo is filled before it is used.
 */
namespace Zero.TelnoLio.Game
{
    using UnityEngine;
    using Zero.TelnoLio.Base;
    using Zero.Plugins.Utils;
    using Zero.Plugins.Extend;

    public abstract class DevProperty
    {
        static DevProperty _instance = null;
        public static DevProperty Instance
        {
            get
            {
                // 这里写成每个硬件平台实现一个DevProperty的子类。
                if (_instance == null)
                {
                    // Created on the first read of Instance, not when the type loads.
                    _instance = new AndroidProperty();
                }
                return _instance;
            }
        }

        public void InitDeviceInfo()
        {
            // android端需要调用Java代码
            if(_instance != null)
            {
                _instance.FirstGetBattery();
                _instance.GetWifiInfo();
                _instance.GetMobileInfo();
                _instance.GetNetWorkStatus();
                // The IP lookup goes straight to DeviceInfo and is not a DevProperty member that a
                // subclass can override.
                DeviceInfo.GetIPAddress();
            }            
        }

        /// <summary>
        /// 请求电信平台，让游戏重启
        /// </summary>
        /// <param name="delayTime"></param>
        public virtual int RestartGame(long delayTime)
        {
            // Forwards to the singleton. AndroidProperty overrides this method, so the call does
            // not come back here.
            if (_instance != null)
            {
                return _instance.RestartGame(delayTime);
            }
            return -1;
        }

        /// <summary>
        /// 判定系统重力感应是否被关闭了
        /// </summary>
        public virtual bool IsOpenRotationSetting()
        {
            return false;
        }

        #region 大部分是提供给Android原生调用的方法

        /// <summary>
        /// 首次立即获取电池电量信息
        /// </summary>
        public virtual void FirstGetBattery()
        {
        }

        /// <summary>
        /// 获取wifi的名字，速度，信号强度信息
        /// </summary>
        public virtual void GetWifiInfo()
        {
        }

        /// <summary>
        /// 获取手机运营商
        /// </summary>
        public virtual void GetMobileInfo()
        {
        }

        /// <summary>
        /// 获取当前的联网状态类型：WIFI、4G、3G、2G、未知的连接、没有连接、未知
        /// </summary>
        public virtual void GetNetWorkStatus()
        {
        }

        /// <summary>
        /// 获取手机CPU 当前频率
        /// </summary>
        public virtual int GetCurCpuFreq()
        {
            return -1;
        }
        /// <summary>
        /// CPU 最小频率
        /// </summary>
        public virtual int GetMinCpuFreq()
        {
            return -1;
        }
        /// <summary>
        /// CPU 最大频率
        /// </summary>
        public virtual int GetMaxCpuFreq()
        {
            return -1;
        }
        /// <summary>
        /// 获取CPU的名字
        /// </summary>
        public virtual string GetCpuName()
        {
            return "unknown";
        }
        /// <summary>
        /// 剩余内存
        /// </summary>
        public virtual int GetFreeMem()
        {
            return -1;
        }
        /// <summary>
        /// App 占用总内存(MB)
        /// </summary>
        public virtual int GetTotalPrivateDirtyMem()
        {
            // Converts bytes to megabytes with two truncating divisions: 314572800 bytes gives
            // 300.
            long mem    = UnityEngine.Profiling.Profiler.usedHeapSizeLong / 1024 / 1024;
            int  memInt = (int)mem;
            return memInt;
        }

        #endregion

    }
}
