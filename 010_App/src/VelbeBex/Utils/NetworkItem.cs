using System.Net;

namespace VelbeBex.Utils
{
    /// <summary>
    /// A network interface that can carry the cluster, with its IPv4 address, its name and
    /// whether it has no gateway.
    /// </summary>
    public class NetworkItem
    {
        public string Id;
        public IPAddress IpAddress;
        public string Name;
        public bool zerogateway;
    }
}
