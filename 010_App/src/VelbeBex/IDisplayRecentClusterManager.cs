/*
 * Declares the store of recently used clusters. It saves them, removes one by id or all of them,
 * answers lookups by name, client id or timestamp, sets per-cluster settings and returns the list
 * itself.
 */
using System.Collections.Generic;
using VelbeBex.Common;

namespace VelbeBex
{
    public interface IDisplayRecentClusterManager
    {
        public void RecClusterSaveCluster(Cluster cluster);

        public void RecClusterRemoveClusterWithId(string clusterId);

        public bool RecClusterIsClusterNameExist(string clusterName);

        public long RecClustergetClusterTimestamp(string clusterid);

        public bool RecClusterIsClientIdExist(string clientId);

        public bool RecClusterIsClientIdExist(string clusterid, string clientId);

        public void RecClusterRemoveAllClusters();

        /// <summary>
        /// The setters take the value first and the cluster id last, the reverse of the lookups'
        /// order.
        /// </summary>
        public void RecClusterSetAutoConnectEnabled(bool enabled, string clusterId);

        public void RecClusterSetContentTransferEnabled(bool enabled, string clusterId);

        public void RecClusterSetClusterName(string clusterName, string clusterId);

        public void RecClusterUpdateUI();

        public List<SkvmRecentCluster> RecClusterGetRecentCluster();
    }
}
