/*
 * Holds device state in static fields written from outside, plus lookups for the network type and
 * the local IPv4 address.
 */
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace Zero.Plugins.Utils
{
    /// <summary>
    /// 设备信息, 由原生回调和查询填写
    /// </summary>
    public static class DeviceInfo
    {
        public static int BatteryState = 0;
        public static float Battery = 0f;
        public static string WifiName = "";
        public static int WifiSpeed = 0;
        public static int WifiStrength = 0;
        public static string mno = "";
        public static string game_version = "";

        // 网络类型: 0 无网络, 1 WIFI, 2 移动网络
        private static int _netWorkType = 0;

        public static void SetNetWorkType(int type)
        {
            _netWorkType = type;
        }

        /// <summary>
        /// Any value other than 1 or 2, including the initial 0, reads as "NONE".
        /// </summary>
        public static string GetNetWorkType()
        {
            switch (_netWorkType)
            {
                case 1: return "WIFI";
                case 2: return "MOBILE";
                default: return "NONE";
            }
        }

        /// <summary>
        /// Walks every interface that is up and keeps the last IPv4 unicast address it meets. The
        /// result therefore depends on interface order and can be a loopback address; it is "" when
        /// none is found.
        /// </summary>
        public static string GetIPAddress()
        {
            string ipAddress = "";
            foreach (var nic in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (nic.OperationalStatus != OperationalStatus.Up)
                    continue;
                foreach (var address in nic.GetIPProperties().UnicastAddresses)
                {
                    if (address.Address.AddressFamily == AddressFamily.InterNetwork)
                        ipAddress = address.Address.ToString();
                }
            }
            return ipAddress;
        }
    }
}
