/*
 * Reports the device's connection state by scanning the network adapters on every property read.
 * Nothing is cached, so each read sees the adapters as they are now. Only adapters that are up and
 * are neither loopback nor tunnel count.
 */
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace Jaltario.Common
{
    /// <summary>
    /// Состояние сетевого подключения устройства.
    /// </summary>
    public class NetworkService : INetworkService
    {
        public bool IsConnected
        {
            // A connection needs both the system availability flag and at least one counted
            // adapter.
            get { return NetworkInterface.GetIsNetworkAvailable() && ActiveInterfaces().Any(); }
        }

        public bool IsMobileConnection
        {
            get
            {
                // Mobile means any active point-to-point or mobile broadband adapter. A device can
                // report mobile and Wi-Fi at the same time.
                return ActiveInterfaces().Any(x => x.NetworkInterfaceType == NetworkInterfaceType.Wwanpp
                                                   || x.NetworkInterfaceType == NetworkInterfaceType.Wwanpp2
                                                   || x.NetworkInterfaceType == NetworkInterfaceType.Ppp);
            }
        }

        public bool IsWiFiConnection
        {
            get { return ActiveInterfaces().Any(x => x.NetworkInterfaceType == NetworkInterfaceType.Wireless80211); }
        }

        /// <summary>
        /// The first IPv4 address of an active adapter, or null without a connection.
        /// </summary>
        public string IpAddress
        {
            get
            {
                // Addresses are taken in the order the system lists the adapters, so with several
                // adapters the first IPv4 address found wins. IPv6 addresses are skipped.
                return ActiveInterfaces()
                    .SelectMany(x => x.GetIPProperties().UnicastAddresses)
                    .Select(x => x.Address)
                    .FirstOrDefault(x => x.AddressFamily == AddressFamily.InterNetwork)
                    ?.ToString();
            }
        }

        private static NetworkInterface[] ActiveInterfaces()
        {
            return NetworkInterface.GetAllNetworkInterfaces()
                .Where(x => x.OperationalStatus == OperationalStatus.Up
                            && x.NetworkInterfaceType != NetworkInterfaceType.Loopback
                            && x.NetworkInterfaceType != NetworkInterfaceType.Tunnel)
                .ToArray();
        }
    }
}
