using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace VelbeBex.Utils
{
    public class NetworkUtils : INetworkUtils
    {
        private static readonly NetworkUtils _instance = new NetworkUtils();

        public static NetworkUtils GetInstance() => _instance;

        /// <summary>
        /// Interfaces that are up, not loopback or tunnel, with an IPv4 unicast address; those
        /// with a gateway come first.
        /// </summary>
        public List<NetworkItem> GetAvailableNetworks()
        {
            var networks = new List<(NetworkItem item, bool hasGateway)>();
            foreach (var nic in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (nic.OperationalStatus != OperationalStatus.Up ||
                    nic.NetworkInterfaceType == NetworkInterfaceType.Loopback ||
                    nic.NetworkInterfaceType == NetworkInterfaceType.Tunnel)
                    continue;
                var properties = nic.GetIPProperties();
                var address = properties.UnicastAddresses.FirstOrDefault(a => a.Address.AddressFamily == AddressFamily.InterNetwork);
                if (address == null)
                    continue;
                bool hasGateway = properties.GatewayAddresses.Any(g => g.Address.AddressFamily == AddressFamily.InterNetwork && !g.Address.Equals(System.Net.IPAddress.Any));
                networks.Add((new NetworkItem { Id = nic.Id, IpAddress = address.Address, Name = nic.Name, zerogateway = !hasGateway }, hasGateway));
            }
            return networks.OrderBy(n => n.hasGateway ? 0 : 1).Select(n => n.item).ToList();
        }

        /// <summary>
        /// True when the available networks are no longer those given (by id and address, in order).
        /// </summary>
        public bool CheckNetworkChange(List<NetworkItem> networks)
        {
            var now = GetAvailableNetworks();
            return networks == null || now.Count != networks.Count ||
                now.Where((n, i) => n.Id != networks[i].Id || !Equals(n.IpAddress, networks[i].IpAddress)).Any();
        }
    }
}
