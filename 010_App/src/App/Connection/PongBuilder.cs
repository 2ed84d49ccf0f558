using System.Collections.Generic;
using VelbeBex.Common.Proto;

namespace App.Connection
{
    /// <summary>
    /// The answer to a ping: who this machine is, its cluster, whether that cluster is online and
    /// whether it shares the pinging machine's monitor. It carries the ping's tag back.
    /// </summary>
    internal static class PongBuilder
    {
        public static BaseDiscoveryCommand A(string reportTag, string clientId, string clientName, string clusterId, string clusterName, bool isOnline, bool isSameMonitor) =>
            new() { Type = BaseDiscoveryCommand.Types.Type.Pong, ReportTag = reportTag, Pong = new() {
                ClientId = clientId, ClientName = clientName, ClusterId = clusterId, ClusterName = clusterName ?? string.Empty,
                IsOnline = isOnline, IsSameMonitor = isSameMonitor } };
    }

    /// <summary>
    /// A scan's ping: only peers of the same protocol major version answer, and with client ids
    /// given only those clients; the monitor id lets the answers tell who shares this monitor.
    /// </summary>
    internal static class PingBuilder
    {
        public static BaseDiscoveryCommand Build(string reportTag, uint protocolMajorVersion, List<string> clientIds, string monitorId)
        {
            var ping = new CommandPing { ProtocolMajorVersion = protocolMajorVersion, MonitorId = monitorId ?? string.Empty };
            if (clientIds != null)
            {
                ping.HasCriteria = true;
                ping.ClientIds.AddRange(clientIds);
            }
            return new() { Type = BaseDiscoveryCommand.Types.Type.Ping, ReportTag = reportTag, Ping = ping };
        }
    }
}
