using System.Collections.Generic;

namespace VelbeBex.Common
{
    /// <summary>
    /// A cluster this machine was in, kept in settings so it can be resumed.
    /// </summary>
    public class SkvmRecentCluster
    {
        public string ClusterId { get; set; }
        public string ClusterName { get; set; }
        /// <summary>
        /// The monitor id this cluster was made on; resume tries such clusters first.
        /// </summary>
        public string ClusterPreferMonitor { get; set; }
        public bool AutoConnect { get; set; }
        public bool ContentTransfer { get; set; }
        /// <summary>The cluster's last membership change (Unix milliseconds).</summary>
        public long Timestamp { get; set; }
        public List<SkvmRecentClusterClient> RecentClusterClients { get; set; } = new();
    }
}
