/*
 * Runs the full client start before every test, since xUnit builds a new StartTests for each fact
 * and the constructor calls StartClient. The tests then check what that start leaves behind: the
 * loading view and version label, device and native callbacks reaching Lua, focus and Escape
 * handling, shutdown, and canvas scaling on a wider screen.
 */
using System;
using MMO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using XLua;
using Zero.Plugins.Utils;
using Zero.TelnoLio.Game;

namespace TelnoLio.Tests
{
    // the whole start of the client, as the start program runs it
    public class StartTests : TestScene
    {
        public StartTests()
        {
            StartClient();
        }

        [Fact]
        public void StartReachesLuaStartGameWithTheLoadingViewFull()
        {
            Assert.Contains("LUA: StartGame", log);
            var slider = GameObject.Find("URoot/Canvas/UFirstLoadView/SldLoading");
            Assert.Equal("初始化游戏 100%", slider.transform.Find("Text").GetComponent<Text>().text);
            Assert.True(slider.GetComponent<Slider>().value > 0.99f);
            // the native version name and the local svn version
            Assert.Equal("1.0.0.0", GameDefine.GAME_VERSION);
            Assert.Equal(GameDefine.GAME_VERSION, GameObject.Find("URoot/Canvas/UFirstLoadView/TextVersion").GetComponent<Text>().text);
        }

        [Fact]
        public void DeviceCallbacksReachDeviceInfoAndLua()
        {
            // The battery level arrives as the string "0.5" and must come back as 0.5f. The native
            // call's JSON func is expected to reach Lua as NativeInterface.lastCall.func.
            AndroidDevice.SendMessage("callback_BatteryChanged", "0.5");
            AndroidDevice.SendMessage("HandleNativeCall", "{\"func\":\"onLogin\"}");
            Assert.Equal(0.5f, DeviceInfo.Battery);
            Assert.Equal("onLogin", LuaModule.CurEnvGlobal().Get<LuaTable>("NativeInterface").Get<LuaTable>("lastCall").Get<string>("func"));
        }

        [Fact]
        public void DeviceQueriesReadTheDevice()
        {
            string wifi = AndroidDevice.wifiInfo;
            // The name part holds a colon of its own: the asserts expect "Cafe:5G" to come back
            // whole and 54 to be read as the speed. The static field is restored in finally so
            // later tests see the old value.
            AndroidDevice.wifiInfo = "Cafe:5G:54:3";
            try
            {
                DevProperty.Instance.InitDeviceInfo();
                Assert.Equal("Cafe:5G", DeviceInfo.WifiName);
                Assert.Equal(54, DeviceInfo.WifiSpeed);
                Assert.Equal("WIFI", DeviceInfo.GetNetWorkType());
                Assert.True(DevProperty.Instance.GetMaxCpuFreq() >= DevProperty.Instance.GetMinCpuFreq());
            }
            finally
            {
                AndroidDevice.wifiInfo = wifi;
            }
        }

        [Fact]
        public void FocusReachesLuaAndEscapeAsksToExit()
        {
            Host.Focus(false);
            Assert.Contains("OnApplicationFocusProc false", log);
            // Clearing the list first lets Assert.Single prove that the Escape press opened
            // exactly one prompt.
            AndroidDevice.dialogs.Clear();
            Input.Press(KeyCode.Escape);
            Host.Frame();
            Assert.Contains("确定退出游戏吗", Assert.Single(AndroidDevice.dialogs).Value);
            AndroidDevice.Answer(true);
            Assert.True(Application.isQuitting);
        }

        [Fact]
        public void ShutdownCallsLuaDestroyGame()
        {
            Host.Quit();
            Assert.Contains("LUA: DestroyGame", log);
            // Quit must also drop the Lua environment, not only call DestroyGame.
            Assert.Null(LuaModule.CurEnvGlobal());
        }

        [Fact]
        public void CanvasFollowsTheScreenAspect()
        {
            var scaler = GameObject.Find("URoot/Canvas").GetComponent<CanvasScaler>();
            // At the default 1280x720 the scaler matches width. After one frame at the wider
            // 2400x1080 it matches height, and the old resolution is set back for later tests.
            Assert.Equal(0f, scaler.matchWidthOrHeight);
            Screen.SetResolution(2400, 1080, true);
            Host.Frame();
            Assert.Equal(1f, scaler.matchWidthOrHeight);
            Screen.SetResolution(1280, 720, true);
        }
    }
}
