/*
 * Scans the configured network interface for displays. If a recent cluster was chosen, it also
 * asks each remembered client that the scan missed for a hello response. It then connects to every
 * found client, but only when all of them report the same monitor. StartWithRecentClusters picks
 * the recent cluster before Start runs the work on a thread-pool task. The scan fills the shared
 * _foundClients list and the hello pass adds to it, so the scan must finish first.
 */
using System.Net;
using VelbeBex.Common;
using VelbeBex.Common.Proto;
using VelbeBex.Net.Discovery;
using App.Cluster;

namespace VelbeBex.Net;

internal class SingleDisplayAutoConnector
{
    private string _networkInterfaceId;
    private int _port;
    /// <summary>
    /// Set by Cancel and read inside the task only at the top of each hello or connect iteration,
    /// so a call already in progress still runs to its end.
    /// </summary>
    private bool _isCancelled;

    public SingleDisplayAutoConnector(CoreServiceImpl core,
        IDiscoveryManager discoveryManager,
        IRemoteConnectionManager remoteConnectionManager,
        ISKvmSystemManager systemManager,
        string networkInterfaceId,
        int port)
    {
        _core = core;
        _discoveryManager = discoveryManager;
        _remoteConnectionManager = remoteConnectionManager;
        _systemManager = systemManager;
        _networkInterfaceId = networkInterfaceId;
        _port = port;
        _isCancelled = false;
    }

    /// <summary>
    /// Only the first recent cluster is used. An empty list leaves _currentSdrc unchanged, which is
    /// null on a new instance, so Start skips the hello pass.
    /// </summary>
    public Task<AutoConnectResult> StartWithRecentClusters(List<SkvmRecentCluster> sdrcs, CancellationToken ct)
    {
        if (sdrcs.Count > 0)
        {
            _currentSdrc = sdrcs[0];
        }

        return Start(ct);
    }

    public Task<AutoConnectResult> Start(CancellationToken ct)
    {
        // ct reaches only the discovery scan; hello requests and NewConnect ignore it, and
        // stopping them relies on Cancel.
        return Task.Run(async () =>
        {
            Logger.LogDebug("Start single display autoconnect");
            // discover only in current network
            var report = await _discoveryManager.ScanAll(_networkInterfaceId, null, ct);
            _foundClients = ConvertDiscoveryReportToFoundClients(report);
            Logger.LogDebug($"Resume scan found {_foundClients.Count} clients");

            // The hello pass runs only when a recent cluster with at least one client was
            // selected.
            if (_currentSdrc != null && _currentSdrc.RecentClusterClients.Count > 0)
            {
                GetHelloFromRemainingClients();
            }
        

            if (_foundClients == null || _foundClients.Count == 0)
            {
                Logger.LogDebug("Auto connect can't found any display");
                return new AutoConnectResult(false, 0, 0);
            }

            Logger.LogDebug($"Auto connect found {_foundClients.Count} displays");
            // One scanned client that is not on the same monitor aborts the whole run with zero
            // counts before any connection is tried. Clients added by the hello pass are always
            // marked same monitor.
            foreach (var fc in _foundClients)
            {
                if (fc.IsSameMoniter == false)
                {
                    return new AutoConnectResult(false, 0, 0);
                }
            }

            var cnt = 0;
            foreach (var fc in _foundClients)
            {
                // Stops once the cluster is full. Clients not yet tried are still counted in the
                // found total of the result.
                if (_core.GetCluster().IsFull())
                {
                    break;
                }
                
                if (_isCancelled)
                {
                    Logger.LogDebug("Single display auto connect cancelled");
                    break;
                }

                // A failure is logged and the loop moves to the next client, so one unreachable
                // display does not block the rest.
                try
                {
                    Logger.LogDebug($"Auto connecting {Logger.BuildPrivacyText(new PrivacyValue(PrivacyType.IP, fc.IpAddress))}:{_port}");
                    var remote = new IPEndPoint(fc.IpAddress, _port);

                    // A layout value of zero (no PbP split) selects SingleDisplay; any other value
                    // selects Pbp. The hello request uses the same rule.
                    var setup = (_systemManager.PbpLayout == 0)
                        ? SetupType.SingleDisplay
                        : SetupType.Pbp;
                    
                    // Opens the streams and invites; a failure comes back as an exception.
                    var error = _remoteConnectionManager.NewConnect(remote, setup, string.Empty, CancellationToken.None, true, true);
                    if (error != null) throw error;
                    cnt++;
                }
                catch (Exception e)
                {
                    Logger.LogError(e, $"Failed to auto connect {Logger.BuildPrivacyText(new PrivacyValue(PrivacyType.IP, fc.IpAddress))}");
                }
            }

            // The result holds success, found and connected. With 3 found and 2 connected it is
            // (true, 3, 2); with 3 found and all failing it is (false, 3, 0).
            if (cnt == 0)
            {
                return new AutoConnectResult(false, _foundClients.Count, 0);
            }
            
            return new AutoConnectResult(true, _foundClients.Count, cnt);
        });
    }

    /// <summary>
    /// Copies each discovery item into a private record. A null report, null items or no items give
    /// an empty list, never null.
    /// </summary>
    private List<SingleDisplayAutoConnectorFoundClient> ConvertDiscoveryReportToFoundClients
        (DiscoveryReport report)
    {
        List<SingleDisplayAutoConnectorFoundClient> ret = new List<SingleDisplayAutoConnectorFoundClient>();

        if (report == null || report.Items == null || report.Items.Count == 0)
        {
            return ret;
        }

        foreach (var item in report.Items)
        {
            var fc = new SingleDisplayAutoConnectorFoundClient();
            fc.ClientId = item.ClientId;
            fc.ClusterId = item.ClusterId;
            fc.IpAddress = item.IpAddress;
            fc.IsOnline = item.IsOnline;
            fc.IsSameMoniter = item.IsSameMoniter;
            
            ret.Add(fc);
        }

        return ret;
    }

    /// <summary>
    /// Sends a hello to each missing client at its stored IP on the same port. Only a HelloResponse
    /// adds a client, with IsSameMoniter forced to true. Other response types are dropped without a
    /// log, and parse or request errors are logged and skipped.
    /// </summary>
    private void GetHelloFromRemainingClients()
    {
        var notFoundList = GetClientsNotFoundByScanning();
        foreach (var r in notFoundList)
        {
            if (_isCancelled)
            {
                return;
            }
            
            try
            {
                var remote = new IPEndPoint(IPAddress.Parse(r.Ip), _port);
                Logger.LogDebug($"Request client info from {Logger.BuildPrivacyText(new PrivacyValue(remote))}");
                var setup = (_systemManager.PbpLayout == 0) ? SetupType.SingleDisplay : SetupType.Pbp;
                var msg = _remoteConnectionManager.GetHelloResponse(remote, setup);
                if (msg.Type == BaseClusterCommand.Types.Type.HelloResponse)
                {
                    var fc = new SingleDisplayAutoConnectorFoundClient();
                    fc.ClientId = msg.HelloResponse.ClientId;
                    fc.ClusterId = msg.HelloResponse.ClusterId;
                    fc.IpAddress = remote.Address;
                    fc.IsOnline = msg.HelloResponse.IsOnline;
                    fc.IsSameMoniter = true;
                    
                    _foundClients.Add(fc);
                }
            }
            catch (Exception e)
            {
                Logger.LogError(e, $"Failed get hello response from {Logger.BuildPrivacyText(new PrivacyValue(PrivacyType.IP, r.Ip))}");
            }
        }
    }

    /// <summary>
    /// Example: the recent cluster holds A (local), B and C, and the scan found B. The ids become
    /// [B, C] once local is dropped, then [C] once B is removed, so C's record is returned.
    /// List.Remove drops only the first match, so a duplicated id keeps one copy.
    /// </summary>
    private List<SkvmRecentClusterClient> GetClientsNotFoundByScanning()
    {
        var sdrcClientIds = GetClientIdsFromRecentClusterWithoutLocal(_currentSdrc);
        foreach (var fc in _foundClients)
        {
            sdrcClientIds.Remove(fc.ClientId);
        }

        List<SkvmRecentClusterClient> ret = new List<SkvmRecentClusterClient>();
        foreach (var rcc in _currentSdrc.RecentClusterClients)
        {
            if (sdrcClientIds.Contains(rcc.ClientId))
            {
                ret.Add(rcc);
            }
        }

        return ret;
    }

    private List<string> GetClientIdsFromRecentCluster(SkvmRecentCluster sdrc)
    {
        List<string> ret = new List<string>();
        foreach (var sdrcc in sdrc.RecentClusterClients)
        {
            ret.Add(sdrcc.ClientId);
        }

        return ret;
    }

    /// <summary>
    /// Drops the local id so this device never sends a hello to itself.
    /// </summary>
    private List<string> GetClientIdsFromRecentClusterWithoutLocal(SkvmRecentCluster sdrc)
    {
        var local = _core.GetLocal();
        var localId = local.ClientId;
        var ret = GetClientIdsFromRecentCluster(sdrc);
        ret.Remove(localId);
        return ret;
    }

    /// <summary>
    /// Only raises the flag; the task ends at its next check and returns its counts so far.
    /// </summary>
    public void Cancel()
    {
        _isCancelled = true;
    }

    /// <summary>
    /// Holds one candidate display, filled either from a discovery item or from a hello response.
    /// </summary>
    private class SingleDisplayAutoConnectorFoundClient
    {
        public string ClientId;
        public string ClusterId;
        public IPAddress IpAddress;
        public bool IsOnline;
        public bool IsSameMoniter;
    }

    private CoreServiceImpl _core;
    private IDiscoveryManager _discoveryManager;
    private IRemoteConnectionManager _remoteConnectionManager;
    private ISKvmSystemManager _systemManager;
    private List<SingleDisplayAutoConnectorFoundClient> _foundClients;
    private SkvmRecentCluster _currentSdrc;
}
