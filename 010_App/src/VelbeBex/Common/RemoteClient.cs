using System.Net;
using VelbeBex.Common.Proto;

namespace VelbeBex.Common
{
    /// <summary>
    /// Another member of the cluster, as last described by its ClientInfo; Ep is its address with
    /// this cluster's network port.
    /// </summary>
    public class RemoteClient
    {
        public ClientInfo Info { get; private set; }
        public IPEndPoint Ep { get; private set; }

        public string ClientId => Info.ClientId;
        public string ClientName => Info.ClientName;
        public string SystemClientId => Info.SystemClientId;
        public int MonitorSource => Info.MonitorSource;
        public uint ProtocolMajorVersion => Info.ProtocolMajorVersion;
        public uint ProtocolMinorVersion => Info.ProtocolMinorVersion;

        public static RemoteClient From(ClientInfo info, int port)
        {
            var remote = new RemoteClient();
            remote.Set(info, port);
            return remote;
        }

        /// <summary>
        /// An address that does not parse gives IPAddress.None, so Ep is never null.
        /// </summary>
        public void Set(ClientInfo info, int port)
        {
            Info = info.Clone();
            Ep = new IPEndPoint(IPAddress.TryParse(info.IpAddress, out var address) ? address : IPAddress.None, port);
        }
    }
}
