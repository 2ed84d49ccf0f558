using System.Net;

namespace VelbeBex.Utils
{
    /// <summary>
    /// A network interface that can carry the cluster, with its IPv4 address.
    /// </summary>
    public class NetworkItem
    {
        public string Id;
        public IPAddress IpAddress;
    }
}
