using System.Collections.Generic;
using System.Linq;
using global::VelbeBex;
using global::VelbeBex.Common;

namespace DDMextension.VelbeBex
{
    /// <summary>
    /// The clusters this PC was in, as the program's settings keep them (ISKvmSettings' recent
    /// clusters): the core saves its cluster here, the network KVM's settings page renames them,
    /// switches their auto connect and content transfer (the running cluster's too, when it is
    /// one of them) and forgets them.
    /// </summary>
    public class DDMRecentClusterManager : IDisplayRecentClusterManager
    {
        private readonly ISKvmSettings _settings;
        private readonly object _lock = new object();

        public DDMRecentClusterManager(ISKvmSettings settings)
        {
            _settings = settings;
        }

        /// <summary>
        /// Keeps the cluster (its members with their monitor inputs and positions), replacing the
        /// record of the same id; the user's name and switches of a known cluster stay.
        /// </summary>
        public void RecClusterSaveCluster(Cluster cluster)
        {
            Change(list =>
            {
                var known = list.FirstOrDefault(c => c.ClusterId == cluster.ClusterId);
                var record = known ?? new SkvmRecentCluster { ClusterId = cluster.ClusterId, ClusterName = cluster.ClusterName, AutoConnect = cluster.AutoConnect, ContentTransfer = cluster.ContentTransferEnabled };
                record.Timestamp = cluster.ClusterTimestamp;
                record.RecentClusterClients = cluster.GetUiStatus().Clients.Select(c => new SkvmRecentClusterClient(c.Id, c.SystemId, c.Name, c.Ip, c.Os, c.MonitorSource, c.MultipleDisplaysPosition, (int)c.MonitorAmount)
                {
                    AutoConnectFeature = c.AutoConnectFeature,
                    ContentTransferFeature = c.ContentTransferFeature,
                }).ToList();
                list.Remove(record);
                list.Insert(0, record);
            });
        }

        public void RecClusterRemoveClusterWithId(string clusterId) => Change(list => list.RemoveAll(c => c.ClusterId == clusterId));

        public bool RecClusterIsClusterNameExist(string clusterName) =>
            RecClusterGetRecentCluster().Any(c => string.Equals(c.ClusterName, clusterName, System.StringComparison.OrdinalIgnoreCase));

        /// <summary>0 for a cluster not kept.</summary>
        public long RecClustergetClusterTimestamp(string clusterid) =>
            RecClusterGetRecentCluster().FirstOrDefault(c => c.ClusterId == clusterid)?.Timestamp ?? 0;

        public bool RecClusterIsClientIdExist(string clientId) =>
            RecClusterGetRecentCluster().Any(c => c.RecentClusterClients.Any(m => m.ClientId == clientId));

        public bool RecClusterIsClientIdExist(string clusterid, string clientId) =>
            RecClusterGetRecentCluster().Any(c => c.ClusterId == clusterid && c.RecentClusterClients.Any(m => m.ClientId == clientId));

        public void RecClusterRemoveAllClusters() => Change(list => list.Clear());

        /// <summary>
        /// Kept in the record; the running cluster takes it when it is this one (SKvmControl).
        /// </summary>
        public void RecClusterSetAutoConnectEnabled(bool enabled, string clusterId)
        {
            Change(list => list.Where(c => c.ClusterId == clusterId).ToList().ForEach(c => c.AutoConnect = enabled));
            ApplyToRunningCluster(clusterId);
        }

        public void RecClusterSetContentTransferEnabled(bool enabled, string clusterId)
        {
            Change(list => list.Where(c => c.ClusterId == clusterId).ToList().ForEach(c => c.ContentTransfer = enabled));
            ApplyToRunningCluster(clusterId);
        }

        private void ApplyToRunningCluster(string clusterId)
        {
            var record = RecClusterGetRecentCluster().FirstOrDefault(c => c.ClusterId == clusterId);
            if (record != null)
                SKvmControl.GetInstance()?.SetClusterSwitches(clusterId, record.AutoConnect, record.ContentTransfer);
        }

        public void RecClusterSetClusterName(string clusterName, string clusterId) => Change(list => list.Where(c => c.ClusterId == clusterId).ToList().ForEach(c => c.ClusterName = clusterName));

        /// <summary>The UI hears the network KVM's status again.</summary>
        public void RecClusterUpdateUI() => SKvmControl.GetInstance()?.UpdateUI();

        /// <summary>The most recent first.</summary>
        public List<SkvmRecentCluster> RecClusterGetRecentCluster()
        {
            lock (_lock)
                return _settings.getRecentClusters();
        }

        private void Change(System.Action<List<SkvmRecentCluster>> change)
        {
            lock (_lock)
            {
                var list = _settings.getRecentClusters();
                change(list);
                _settings.setRecentClusters(list);
            }
        }
    }
}
