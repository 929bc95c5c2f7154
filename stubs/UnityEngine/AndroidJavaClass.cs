// Stand-in for the device: the Android plugin behind AndroidJavaClass. It answers the native bridge's calls from this
// machine, prints confirm dialogs and sends callbacks to the registered object as UnitySendMessage would. Not a device.
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace UnityEngine
{
    public partial class AndroidJavaClass
    {
        /// <summary>
        /// The class name is ignored in this stub; Unity's AndroidJavaClass binds to that Java
        /// class.
        /// </summary>
        public AndroidJavaClass(string className) { }
        /// <summary>
        /// Answered in this process by AndroidDevice.Call, not by Java, so a T other than string
        /// fails the cast unless the result is null; Unity converts Java results to the requested
        /// type.
        /// </summary>
        public T CallStatic<T>(string methodName, params object[] args) { return (T)(object)AndroidDevice.Call(methodName, args); }
        public void CallStatic(string methodName, params object[] args) { AndroidDevice.Call(methodName, args); }
    }

    public static partial class AndroidDevice
    {
        public static string callbackObject;
        public static string wifiInfo = "wlan0:54:3";
        // the open confirm dialogs: id and text
        public static readonly List<KeyValuePair<string, string>> dialogs = new List<KeyValuePair<string, string>>();

        internal static string Call(string method, object[] args)
        {
            string name = args.Length > 0 ? args[0] as string : null;
            object[] callArgs = args.Length > 1 ? args[1] as object[] : null;
            switch (method + ":" + name)
            {
                case "csCallNative:setDefaultCallbackGameObj":
                    callbackObject = (string)callArgs[0];
                    return null;
                case "csCallNative:showConfirm":
                    string text = callArgs[1] + ": " + callArgs[2] + " [ok: " + callArgs[3] + (string.IsNullOrEmpty((string)callArgs[4]) ? "" : ", cancel: " + callArgs[4]) + "]";
                    dialogs.Add(new KeyValuePair<string, string>(callArgs[0].ToString(), text));
                    Console.WriteLine("dialog " + callArgs[0] + " " + text);
                    return null;
            }
            switch (name)
            {
                case "UtilsManager.getVersionName": return "1.0.0";
                case "UtilsManager.restartGame": return "0";
                case "UtilsManager.getRotationSetting": return "true";
                case "UtilsManager.firstGetBattery": return "";
                case "UtilsManager.getWifiInfo": return wifiInfo;
                case "UtilsManager.getMobileInfo": return "";
                case "UtilsManager.getNetworkStatus": return "1";
                case "UtilsManager.getCurCpuFreq": return "1800000";
                case "UtilsManager.getMinCpuFreq": return "300000";
                case "UtilsManager.getMaxCpuFreq": return "2400000";
                case "UtilsManager.getCpuName": return Environment.ProcessorCount + " cores";
                case "UtilsManager.getFreeMem": return (GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)).ToString();
                case "UtilsManager.getTotalPrivateDirtyMem": return (Process.GetCurrentProcess().PrivateMemorySize64 / 1024).ToString();
                case "checkAppUpgrade": return "";
            }
            return "";
        }

        // the device calls a method of the registered object (UnitySendMessage)
        public static void SendMessage(string method, string data)
        {
            GameObject.Find(callbackObject)?.SendMessage(method, data);
        }

        // the player answers the oldest open dialog
        public static void Answer(bool ok)
        {
            if (dialogs.Count == 0) return;
            string id = dialogs[0].Key;
            dialogs.RemoveAt(0);
            SendMessage("callback_ConfirmResult", id + "," + (ok ? "0" : "1"));
        }
    }
}
