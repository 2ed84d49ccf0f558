/*
 * Declares a single query that lists the available networks as NetworkItem entries.
 */
using System.Collections.Generic;
using System.Net.Sockets;
using System.Net.NetworkInformation;

using Serilog;

using VelbeBex.Net.Discovery;

namespace VelbeBex.Utils
{
    public interface INetworkUtils
    {
        List<NetworkItem> GetAvailableNetworks();
    }
}
