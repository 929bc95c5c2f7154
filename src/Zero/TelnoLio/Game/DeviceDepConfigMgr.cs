/*
 * Applies device-dependent settings through a singleton that is created eagerly. ApplyAllConfigs
 * logs which memory tier the device falls into and keeps the screen awake. SetScreenRotationFunc
 * gives a caller the current system rotation setting at once. ApplyScreenRotationSetting locks the
 * screen to portrait and runs again whenever NativeProxy receives a change in the rotation
 * setting.
 */
namespace Zero.TelnoLio.Game
{
    using UnityEngine;
    using Zero.TelnoLio.Base;
    using Zero.Plugins.Utils;
    using Zero.Plugins.Extend;

    /// <summary>
    /// 设备相关的配置使用类（在指定的设备上由原生代码相应或lua代码相应处理）
    /// </summary>
    public class DeviceDepConfigMgr
    {
        private static readonly DeviceDepConfigMgr _instance = new DeviceDepConfigMgr();
        private DeviceDepConfigMgr() { }
        public static DeviceDepConfigMgr Instance
        {
            get
            {
                return (_instance);
            }
        }

        /// <summary>
        /// 在设备初始化时被调用
        /// </summary>
        public void ApplyAllConfigs()
        {
            ApplyResConfig();
        }

        #region 扩展方案
        /// <summary>
        /// 屏幕旋转响应回调方法
        /// </summary>
        public delegate bool ScreenRotationFunc(bool canRotate);

        private ScreenRotationFunc _extrasScreenRotationFunc;
        /// <summary>
        /// 设置 老的设备是不需要开启屏幕旋转功能，但是新设备，在没有写入ProjectSettings的需求下升级huozhong新的设备，那么重力感应会自动开启的解决方法
        /// </summary>
        /// <param name="func"></param>
        public void SetScreenRotationFunc(ScreenRotationFunc func)
        {
            // Passing null clears the stored callback and skips the call.
            _extrasScreenRotationFunc = func;
            if(_extrasScreenRotationFunc != null)
            {
                // Reading Instance creates the AndroidProperty if needed, so it is never null
                // here; on other platforms the result is false.
                bool isOpen = DevProperty.Instance != null && DevProperty.Instance.IsOpenRotationSetting();
                _extrasScreenRotationFunc(isOpen);
            }
        }

        /// <summary>
        /// 设置屏幕方向
        /// </summary>
        public void ApplyScreenRotationSetting()
        {
            // Fixes portrait and turns off autorotation in all four directions, so a later sensor
            // change cannot rotate the screen.
            UnityEngine.Screen.orientation = UnityEngine.ScreenOrientation.Portrait;
            UnityEngine.Screen.autorotateToLandscapeLeft = false;
            UnityEngine.Screen.autorotateToLandscapeRight = false;
            UnityEngine.Screen.autorotateToPortrait = false;
            UnityEngine.Screen.autorotateToPortraitUpsideDown = false;
        }

        #endregion

        #region 各类配置设定实现方法
        /// <summary>
        /// 动态骨骼的开启(可以此方法来接受策划在配置文件中设定，然后控制本逻辑)
        /// </summary>
        public void SetDynamicBoneState(bool state)
        {
            // This is a static flag on DynamicBone, so it affects every instance at once.
            DynamicBone.dynamicBoneEnable = state;
        }

        /// <summary>
        /// 资源切换
        /// </summary>
        private void ApplyResConfig()
        {
            // 当设备的物理内存在1G以上时，使用正常的资源环境；
            if (SystemInfo.systemMemorySize > 1024)
            {
                ZLogger.Info("设备物理内存为{0}，使用针对内存的配置1", new object[] { SystemInfo.systemMemorySize });
            }
            else  // 否则使用特殊的资源环境
            {
                ZLogger.Info("<color=>设备物理内存为{0}，使用针对内存的配置2", new object[] { SystemInfo.systemMemorySize });
            }

            // 设定锁屏时间
            UnityEngine.Screen.sleepTimeout = SleepTimeout.NeverSleep;
        }
        #endregion
    }
}
