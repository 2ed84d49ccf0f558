using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using App.Cluster;
using App.Connection;
using VelbeBex.Common;

namespace VelbeBex.Net.Discovery
{
    /// <summary>
    /// Runs the discovery responder on the network port and scans: a scan broadcasts a ping with a
    /// new report tag, collects the pongs for that tag for RESPONSE_TIMEOUT_SEC and returns the
    /// report. A flood lock from the responder is passed on through OnSecurityLockChanged; any
    /// other responder error restarts it.
    /// </summary>
    internal class DiscoveryManager : IDiscoveryManager
    {
        private readonly IClusterOperations _core;
        private readonly DiscoveryReportStore _reportStore;
        private readonly object _serviceLock = new object();
        private DiscoveryService _service;
        private int _port;

        public event EventHandler<DateTime> OnSecurityLockChanged;

        public DiscoveryManager(IClusterOperations core, DiscoveryReportStore reportStore)
        {
            _core = core;
            _reportStore = reportStore;
        }

        public void Start(int port)
        {
            lock (_serviceLock)
            {
                _port = port;
                StartService(new IPEndPoint(IPAddress.Broadcast, port));
            }
        }

        public void Stop()
        {
            lock (_serviceLock)
            {
                StopService();
            }
        }

        public void Refresh()
        {
            lock (_serviceLock)
            {
                if (_service != null)
                    StartService(_service.BroadcastEp);
            }
        }

        public Task<DiscoveryReport> ScanAll(string interfaceId, DiscoveryReportHandler scanResultHandler, CancellationToken ct) =>
            Scan(null, interfaceId, scanResultHandler, ct);

        /// <summary>
        /// The same scan as ScanAll; the report keeps only the peers that share this monitor.
        /// </summary>
        public async Task<DiscoveryReport> ScanSameMonitor(string interfaceId, DiscoveryReportHandler scanResultHandler, CancellationToken ct)
        {
            var report = await Scan(null, interfaceId, scanResultHandler, ct);
            var sameMonitor = new DiscoveryReport(report.Tag);
            foreach (var item in report.Items.Where(i => i.IsSameMoniter))
                sameMonitor.Add(item);
            return sameMonitor;
        }

        public Task<DiscoveryReport> ScanForClients(List<string> clientIds, string interfaceId, CancellationToken ct) =>
            Scan(clientIds, interfaceId, null, ct);

        public Dictionary<string, int> GetEventHandlersSubscribeCount() =>
            new() { { nameof(OnSecurityLockChanged), OnSecurityLockChanged?.GetInvocationList().Length ?? 0 } };

        private async Task<DiscoveryReport> Scan(List<string> clientIds, string interfaceId, DiscoveryReportHandler handler, CancellationToken ct)
        {
            var tag = _reportStore.CreateReport();
            if (handler != null)
            {
                // Copied, not changed in place: the responder reads the dictionary while pongs of
                // other scans come in.
                var handlers = new Dictionary<string, DiscoveryReportHandler>(_reportStore.DicScanResultHandler) { [tag] = handler };
                _reportStore.DicScanResultHandler = handlers;
            }
            try
            {
                var local = _core.GetLocalClient();
                var ping = DiscoveryCodec.Encode(PingBuilder.Build(tag, local.ProtocolMajorVersion, clientIds, local.MonitorId));
                ServiceFor(interfaceId)?.Broadcast(ping);
                await Task.Delay(TimeSpan.FromSeconds(ConnectionTimings.RESPONSE_TIMEOUT_SEC), ct);
                return _reportStore.GetReport(tag);
            }
            finally
            {
                _reportStore.RemoveReport(tag);
                if (handler != null)
                {
                    var handlers = new Dictionary<string, DiscoveryReportHandler>(_reportStore.DicScanResultHandler);
                    handlers.Remove(tag);
                    _reportStore.DicScanResultHandler = handlers;
                }
            }
        }

        /// <summary>
        /// The responder, sending to the directed broadcast address of the named interface (the
        /// limited broadcast when the interface is not found); null while stopped.
        /// </summary>
        private DiscoveryService ServiceFor(string interfaceId)
        {
            lock (_serviceLock)
            {
                if (_service == null)
                    return null;
                var broadcastEp = new IPEndPoint(DirectedBroadcast(interfaceId) ?? IPAddress.Broadcast, _port);
                if (!broadcastEp.Equals(_service.BroadcastEp))
                    StartService(broadcastEp);
                return _service;
            }
        }

        private static IPAddress DirectedBroadcast(string interfaceId)
        {
            var nic = NetworkInterface.GetAllNetworkInterfaces().FirstOrDefault(n => n.Id == interfaceId);
            var unicast = nic?.GetIPProperties().UnicastAddresses.FirstOrDefault(a => a.Address.AddressFamily == AddressFamily.InterNetwork);
            if (unicast == null)
                return null;
            var address = unicast.Address.GetAddressBytes();
            var mask = unicast.IPv4Mask.GetAddressBytes();
            for (int i = 0; i < address.Length; i++)
                address[i] |= (byte)~mask[i];
            return new IPAddress(address);
        }

        private void StartService(IPEndPoint broadcastEp)
        {
            StopService();
            _service = new DiscoveryService(_core, new IPEndPoint(IPAddress.Any, _port), broadcastEp, _reportStore);
            _service.ErrorRestart += OnErrorRestart;
            _service.ErrorLock += OnErrorLock;
            _service.Start();
        }

        private void StopService()
        {
            if (_service == null)
                return;
            _service.ErrorRestart -= OnErrorRestart;
            _service.ErrorLock -= OnErrorLock;
            _service.Stop();
            _service = null;
        }

        private void OnErrorRestart(object sender, EventArgs e)
        {
            lock (_serviceLock)
            {
                if (_service != null && sender == _service)
                    StartService(_service.BroadcastEp);
            }
        }

        /// <summary>
        /// The responder has stopped itself; it stays stopped while the lock holds.
        /// </summary>
        private void OnErrorLock(object sender, DateTime lockTime)
        {
            Stop();
            OnSecurityLockChanged?.Invoke(this, lockTime);
        }
    }
}
