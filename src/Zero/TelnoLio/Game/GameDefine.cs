/*
 * Build switches exposed as static properties. Most return fixed values that describe a published
 * Android, Unity 5 build with asset bundles enabled. UNITY_X64MODE and MONO_VERSION are worked out
 * at run time, and GAME_VERSION is assigned by other code. UNITY_2017 is derived from UNITY_5, so
 * changing UNITY_5 flips both.
 */
namespace Zero.TelnoLio.Game
{
    using System.Reflection;
    using System;

    /// <summary>
    /// 游戏宏定义 (BaseProject)
    /// </summary>
    public class GameDefine
    {
        /// <summary>
        /// 是否加载ab动态资源机制。
        /// true - ab模式，所有游戏及代码需要的资源使用ab的方式从服务器端下载和解出后加载
        /// false - 本机同步加载模式
        /// 
        /// 注意：
        /// 发布版本必须设置为true，服务器升级需要使用ab；
        /// </summary>
        public static bool LOAD_ASSETBUNDLE { get { return true; } }

        /// <summary>
        /// 公布版本
        /// </summary>
        public static bool GAME_PUBLISH
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// 公布版本 - 不显示debug工具
        /// </summary>
        public static bool GAME_PUBLISH_NOTSHOWDEBUG
        {
            get { return (false); }
        }


        /// <summary>
        /// 开发版
        /// </summary>
        public static bool GAME_DEV_PUBLISH { get { return (false); } }

        /// <summary>
        /// 公测版
        /// </summary>
        public static bool GAME_BETA_PUBLISH { get { return (false); } }

        /// <summary>
        /// 测试版
        /// </summary>
        public static bool GAME_TEST_PUBLISH { get { return (false); } }

        /// <summary>
        /// 正式版
        /// </summary>
        public static bool GAME_STABLE_PUBLISH { get { return (false); } }

        public static bool UNITY_5
        {
            get
            {
                return true;
            }
        }
        public static bool UNITY_2017
        {
            get
            {
                // With UNITY_5 true this is false, so the two are never true together.
                return (!UNITY_5);
            }
        }
        /// <summary>
        /// Editor环境
        /// </summary>
        public static bool UNITY_EDITOR
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// 平台宏定义 - iphone
        /// </summary>
        public static bool UNITY_IPHONE { get { return (false); } }
        /// <summary>
        /// 平台宏定义 - ios
        /// </summary>
        public static bool UNITY_IOS { get { return (false); } }
        /// <summary>
        /// 平台宏定义 - android
        /// </summary>
        public static bool UNITY_ANDROID { get { return (true); } }
        /// <summary>
        /// 平台宏定义 - mac server for test (only 64x机器)
        /// </summary>
        public static bool MYDUCK { get { return (false); } }
        /// <summary>
        /// 支持同时有android(64bits)和android32的支持
        /// </summary>
        public static bool UNITY_X64MODE { get { return (System.IntPtr.Size == 8); } }

        static string _mono_version = null;
        public static string MONO_VERSION
        {
            get
            {
                // Computed once. _mono_version is set to "unknow" before the lookup, so even a
                // failed lookup is cached and never retried.
                if (_mono_version == null)
                {
                    _mono_version = "unknow";
                    // Mono.Runtime exists only under the Mono runtime; elsewhere GetType returns
                    // null and the value stays "unknow".
                    Type type = Type.GetType("Mono.Runtime");
                    if (type != null)
                    {
                        // GetDisplayName is non-public and static, which is why these binding
                        // flags are used and why Invoke is given a null target.
                        MethodInfo displayName = type.GetMethod("GetDisplayName", BindingFlags.NonPublic| BindingFlags.Static);
                        if (displayName != null)
                        {
                            object obj =  displayName.Invoke(null, null);
                            _mono_version = obj.ToString();
                        }
                    }
                }
                return (_mono_version);
            }
        }

        /// <summary>
        /// 应用程序（使用此工程编译出来的可执行文件）内置的版本信息
        /// 该信息必须与外部打包元元的版本信息一致，否则会强行升级；
        /// </summary>
        public static string GAME_VERSION
        {
            get
            {
                return _version;
            }
            set
            {
                _version = value;
            }
        }

        /// <summary>
        /// GAME_VERSION returns "undefine" until some code assigns it.
        /// </summary>
        private static string _version = "undefine";

        public GameDefine()
        {

        }
    }
}
