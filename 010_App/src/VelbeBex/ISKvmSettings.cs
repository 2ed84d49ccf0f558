/*
 * Declares the settings the cluster code reads: client ids, log and authentication folders, ports,
 * recent clusters, feature switches and hotkeys per function number. PrivacyType names kinds of
 * identifying data, numbered 0 to 8 in order.
 */
using System;
using System.Collections.Generic;
using System.Net;
using VelbeBex.Common;


namespace VelbeBex
{
    public enum PrivacyType
    {
        FilePath,
        FolderPath,
        ClientID,
        ClusterID,
        ClusterName,
        ServiceTag,
        IP,
        HostName,
        IPEndPoint
    }

    public interface ISKvmSettings
    {
        String LocalClientId { get; }

        String LocalSystemClientId { get; }
        String LogFolder { get; }

        String LogFilePrefix { get; }
        String InstallerVersion { get; }

        bool isNetworkKVMOn { get; }
        /// <summary>
        /// These two properties are write-only, so nothing can read them back through this
        /// interface.
        /// </summary>
        bool setNetworkWizardRuned { set; }
        int setSetupType { set; }

        List<SkvmRecentCluster> getRecentClusters();

        bool setRecentClusters(List<SkvmRecentCluster> _recentClusters);

        IDisplayRecentClusterManager RecentClusterManager{ get; set; }

        DateTime SecurityLockFeatureTime { get; set; }
        DateTime AuthenticationKeyExpiryDate { get; set; }
        String AuthenticationUserFolder { get;}
        String AuthenticationSystemFolder { get; }
        int NetworkPort { get; }
        int NetworkWritePort { get; }
        int ContentTransferPort { get; }

        /// <summary>
        /// Both switches are strings, not bools, so callers compare text.
        /// </summary>
        String AutoConnectFunctionEnable { get; }
        String ContentTransferFunctionEnable { get; }

        List<int> GetHotkey(int function);

    }

}
