using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;
using DorreTia;
using DorreTia.Utility;
using global::VelbeBex;
using global::VelbeBex.Common;
using global::VelbeBex.Common.Proto;

namespace DDMextension.VelbeBex
{
    /// <summary>
    /// The network KVM's settings as the program keeps them (DDMNetworkKVMSettings under the
    /// data folder): ids, ports, the on/off switches, the key expiry and the recent clusters.
    /// </summary>
    public class DDMSKvmSettings : ISKvmSettings
    {
        public string LocalClientId => DDMNetworkKVMSettings.LocalClientId;

        public string LocalSystemClientId => DDMNetworkKVMSettings.LocalSystemClientId;

        public string LogFolder => Path.Combine(ProgramDataHandler.UserProfilePth, "Log");

        public string LogFilePrefix => "VelbeBex_";

        public string InstallerVersion => Logger.version;

        public bool isNetworkKVMOn => DDMNetworkKVMSettings.isNetowrkKVMOn();

        public bool setNetworkWizardRuned { set => DDMNetworkKVMSettings.setNetworkWizardRuned(value); }

        public int setSetupType { set => DDMNetworkKVMSettings.setSetupType(value); }

        public IDisplayRecentClusterManager RecentClusterManager { get; set; }

        public DDMSKvmSettings()
        {
            RecentClusterManager = new DDMRecentClusterManager(this);
        }

        /// <summary>
        /// Until when pairing stays locked (too many wrong PINs or a UDP flood); this run only.
        /// </summary>
        public DateTime SecurityLockFeatureTime { get; set; }

        /// <summary>
        /// Stored as an en-US "G" string; empty, or unreadable, means unknown.
        /// </summary>
        public DateTime AuthenticationKeyExpiryDate
        {
            get => DateTime.TryParse(DDMNetworkKVMSettings.AuthenticationKeyExpiryDate, CultureInfo.GetCultureInfo("en-US"), DateTimeStyles.None, out var date) ? date : default;
            set => DDMNetworkKVMSettings.setAuthenticationKeyExpiryDate(value == default ? string.Empty : value.ToString("G", CultureInfo.GetCultureInfo("en-US")));
        }

        public string AuthenticationUserFolder => Path.Combine(ProgramDataHandler.UserProfilePth, "NetworkKVM");

        public string AuthenticationSystemFolder => Path.Combine(ProgramDataHandler.ProgramDataRootPth, "NetworkKVM");

        public int NetworkPort => ToPort(DDMNetworkKVMSettings.NetworkKVMPort);

        public int NetworkWritePort => ToPort(DDMNetworkKVMSettings.NetworkKVMOutgoingPort);

        public int ContentTransferPort => ToPort(DDMNetworkKVMSettings.ContentTransferPort);

        /// <summary>The command line's On/Off, as the core compares it ("on").</summary>
        public string AutoConnectFunctionEnable => DDMNetworkKVMSettings.NetworkKVMAutoConnect?.ToLowerInvariant();

        public string ContentTransferFunctionEnable => DDMNetworkKVMSettings.NetworkKVMContentTransfer?.ToLowerInvariant();

        public List<SkvmRecentCluster> getRecentClusters()
        {
            try
            {
                string json = DDMNetworkKVMSettings.RecentClusters;
                return string.IsNullOrEmpty(json) ? new List<SkvmRecentCluster>() : JsonSerializer.Deserialize<List<SkvmRecentCluster>>(json, JsonOptions) ?? new List<SkvmRecentCluster>();
            }
            catch (JsonException e)
            {
                Logger.LogLine(LogLevel.ERROR, "[SKVM] recent clusters unreadable: " + e.Message);
                return new List<SkvmRecentCluster>();
            }
        }

        public bool setRecentClusters(List<SkvmRecentCluster> _recentClusters)
        {
            DDMNetworkKVMSettings.setRecentClusters(JsonSerializer.Serialize(_recentClusters ?? new List<SkvmRecentCluster>(), JsonOptions));
            return true;
        }

        /// <summary>
        /// The keys of the user's hotkey of the cluster's hotkey function (HotkeyInfo's
        /// HotkeyFuncTable), stored under the program's function for it: the switch to the next
        /// PC and the two toggles, as 001's HotkeyFormatHelper maps them back; the cursor restore
        /// has no program function, so no keys.
        /// </summary>
        public List<int> GetHotkey(int function) =>
            HotkeyFunctions.TryGetValue((HotkeyInfo.Types.HotkeyFuncTable)function, out HotkeyFunTable program)
                ? DDMUserSettings.getHotKey((int)program) ?? new List<int>() : new List<int>();

        private static readonly Dictionary<HotkeyInfo.Types.HotkeyFuncTable, HotkeyFunTable> HotkeyFunctions = new()
        {
            [HotkeyInfo.Types.HotkeyFuncTable.UsbkvmtoggleInputSource] = HotkeyFunTable.KVM_SWITCH,
            [HotkeyInfo.Types.HotkeyFuncTable.ToggleSeamlessMouse] = HotkeyFunTable.SEAMLESS_TOGGLE,
            [HotkeyInfo.Types.HotkeyFuncTable.ToggleSingleHost] = HotkeyFunTable.SINGLE_HOST_TOGGLE,
        };

        private static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions { IncludeFields = true };

        /// <summary>A port that isn't a number is 0, which the core refuses.</summary>
        private static int ToPort(string port) => int.TryParse(port, out int value) ? value : 0;
    }
}
