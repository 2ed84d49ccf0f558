/*
 * Declares discovery that starts on a port, stops and refreshes, with scans that run as tasks
 * yielding a DiscoveryReport and taking a network interface id and a CancellationToken.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using VelbeBex.Common;

namespace VelbeBex.Net.Discovery
{
    public interface IDiscoveryManager
    {
        public void Start(int port);

        public void Stop();

        public void Refresh();

        public Task<DiscoveryReport> ScanSameMonitor(string interfaceId, DiscoveryReportHandler scanResultHandler, CancellationToken ct);

        public Task<DiscoveryReport> ScanAll(string interfaceId, DiscoveryReportHandler scanResultHandler, CancellationToken ct);

        /// <summary>
        /// Unlike the two scans above, this one takes a list of client ids and has no report
        /// handler parameter.
        /// </summary>
        public Task<DiscoveryReport> ScanForClients(List<string> clientIds, string interfaceId, CancellationToken ct);

        public Dictionary<string, int> GetEventHandlersSubscribeCount();

        /// <summary>
        /// The lock-change event carries a DateTime.
        /// </summary>
        public event EventHandler<DateTime> OnSecurityLockChanged;
    }
}
