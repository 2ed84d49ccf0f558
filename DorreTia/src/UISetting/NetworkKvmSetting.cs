using DorreTia.Monitor;
using DorreTia.Utility;

namespace DorreTia.UISetting
{
    /// <summary>
    /// Hands out the network KVM's setting for the UI's monitor.
    /// </summary>
    public class ClassNetworkKvmSetting
    {
        private static readonly object _lock = new object();
        private static ClassNetworkKvmSetting INSTANCE;

        public static ClassNetworkKvmSetting GetInstance()
        {
            lock (_lock)
                return INSTANCE ??= new ClassNetworkKvmSetting();
        }

        /// <summary>Null when there is no monitor.</summary>
        public NetworkKvmSetting GetNetworkKvmSetting(MonitorInfo info)
        {
            return info == null ? null : new NetworkKvmSetting();
        }
    }

    /// <summary>
    /// The network KVM's state as the pages read it: the values the network KVM keeps in
    /// DDMNetworkKVMSettings (the wizard run and the setup of the last cluster, which the core
    /// writes when a cluster is set up) and the network the "add PC" scan uses. The network KVM
    /// runs one cluster for the PC, so every monitor reads the same values; each is read from and
    /// saved to that file at once.
    /// </summary>
    public class NetworkKvmSetting
    {
        public bool IsWizardRuned
        {
            get => DDMNetworkKVMSettings.NetworkWizardRuned;
            set => DDMNetworkKVMSettings.setNetworkWizardRuned(value);
        }

        /// <summary>The last setup: 0 none yet, 1 single display (PbP), 2 multiple displays.</summary>
        public int KVMMode => DDMNetworkKVMSettings.SetupType;

        public bool IsLastSetupSingleDisplay => KVMMode == 1;

        public bool IsLastSetupMultipleDisplays => KVMMode == 2;

        public string ScanInterfaceId
        {
            get => DDMNetworkKVMSettings.ScanInterfaceId;
            set => DDMNetworkKVMSettings.setScanInterfaceId(value);
        }
    }
}
