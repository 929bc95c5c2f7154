/*
 * Bridges C# to an Android plugin class: calls go out as static Java calls, and confirm results
 * come back through callback_ConfirmResult by message. On other platforms Plugin stays null, so
 * calls do nothing, CommonCallNative yields "", and showConfirm resolves at once as OK. Pending
 * confirms are kept under a rising id until their result arrives.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Zero.Plugins.Base;

namespace Zero.Plugins.Extend
{
    /// <summary>
    /// C#与原生(Android)插件的桥: 调用原生方法, 原生通过UnitySendMessage回调本对象
    /// </summary>
    public class BaseNativeProxy : MonoBehaviour
    {
        public const string PluginClassName = "com.telnolio.UnityBridge";

        public delegate void showConfirmCallback();

        private AndroidJavaClass _plugin = null;
        private int _confirmId = 0;
        /// <summary>
        /// Maps a confirm id to its {onOk, onCancel} pair; an entry lives until its result is
        /// handled.
        /// </summary>
        private Dictionary<int, showConfirmCallback[]> _confirmCallbacks = new Dictionary<int, showConfirmCallback[]>();

        /// <summary>
        /// Created lazily and only on Android; on other platforms this returns null every time.
        /// </summary>
        private AndroidJavaClass Plugin
        {
            get
            {
                if (_plugin == null && Application.platform == RuntimePlatform.Android)
                    _plugin = new AndroidJavaClass(PluginClassName);
                return _plugin;
            }
        }

        /// <summary>
        /// 通用调用, 参数为json数组字符串, 返回原生的结果(非设备上为"")
        /// </summary>
        public string CommonCallNative(string method, string jsonArgs)
        {
            if (Plugin == null)
                return "";
            try
            {
                return Plugin.CallStatic<string>("commonCallNative", method, jsonArgs) ?? "";
            }
            catch (Exception e)
            {
                BaseLogger.Error("CommonCallNative {0} 异常: {1}", method, e.Message);
                return "";
            }
        }

        public void CsCallNative(string method, object[] args)
        {
            if (Plugin == null)
                return;
            try
            {
                Plugin.CallStatic("csCallNative", method, args);
            }
            catch (Exception e)
            {
                BaseLogger.Error("CsCallNative {0} 异常: {1}", method, e.Message);
            }
        }

        public void showConfirm(string title, string msg, string okText)
        {
            showConfirm(title, msg, okText, null, null, null);
        }

        /// <summary>
        /// 原生确认框; 结果由 callback_ConfirmResult("id,0|1") 回调(0确定, 1取消). 无原生插件时直接按确定处理
        /// </summary>
        public void showConfirm(string title, string msg, string okText, string cancelText, showConfirmCallback onOk, showConfirmCallback onCancel)
        {
            int id = ++_confirmId;
            _confirmCallbacks[id] = new showConfirmCallback[] { onOk, onCancel };
            if (Plugin == null)
            {
                // Without the plugin the result is fed straight back, so onOk runs before
                // showConfirm returns.
                callback_ConfirmResult(id + ",0");
                return;
            }
            CsCallNative("showConfirm", new object[] { id, title, msg, okText, cancelText ?? "" });
        }

        /// <summary>
        /// Native code reaches this by name, so it must stay public and keep its name. For example,
        /// "3,1" runs id 3's onCancel, while "3,0" or a plain "3" runs onOk.
        /// </summary>
        public void callback_ConfirmResult(string data)
        {
            string[] strs = data.Split(',');
            int id = int.Parse(strs[0]);
            showConfirmCallback[] callbacks;
            if (!_confirmCallbacks.TryGetValue(id, out callbacks))
                return;
            // Removed before invoking, so a repeated result for the same id does nothing.
            _confirmCallbacks.Remove(id);
            showConfirmCallback callback = strs.Length > 1 && strs[1] == "1" ? callbacks[1] : callbacks[0];
            if (callback != null)
                callback();
        }

        public void exit()
        {
            Application.Quit();
        }
    }
}
