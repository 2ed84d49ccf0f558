/*
 * Declares the resume process of a client: it starts from recent clusters, from selected clusters
 * or from all clusters of a monitor, with a network interface id and a CancellationTokenSource.
 * Connection outcomes per endpoint and continuing after a connection each return an
 * AutoConnectResult directly. The discovery manager is handed in through its own setter.
 */
using System.Net;

using Serilog;

using VelbeBex.Common;
using VelbeBex.Net.Discovery;
using System.Collections.Generic;
using VelbeBex.Common.Proto;
using System.Threading.Tasks;
using System.Threading;

namespace VelbeBex.Net
{
    public interface IResumeHandler
    {
        Task<AutoConnectResult> StartWithRecentClusters(List<SkvmRecentCluster> mdrcs, string networkInterfaceId, CancellationTokenSource cts);
        void Cancel();
        AutoConnectResult SKvmDidConnectIp(IPEndPoint ip);

        AutoConnectResult SKvmDidNotConnectIp(IPEndPoint ip);

        AutoConnectResult ContinueResumeProcessAfterConnecting();
        void SetdiscoveryManager(IDiscoveryManager discoveryManager);

        Task<AutoConnectResult> ResumeAllClusters(string monitorid, string networkInterfaceId, CancellationTokenSource cts);

        Task<AutoConnectResult> StartWithSelectClusters(string networkInterfaceId, CancellationTokenSource cts);
    }
}
