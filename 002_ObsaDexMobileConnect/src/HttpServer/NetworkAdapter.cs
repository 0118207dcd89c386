using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace ObsaDex.MobileConnect.HttpServer
{
    public static class NetworkAdapter
    {
        /// <summary>
        /// The IPv4 address of the first interface that is up and is not the loopback; null when
        /// there is none.
        /// </summary>
        public static IPAddress GetInterNetworkAddress()
        {
            return NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.OperationalStatus == OperationalStatus.Up &&
                            n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .SelectMany(n => n.GetIPProperties().UnicastAddresses)
                .Select(a => a.Address)
                .FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork);
        }
    }
}
