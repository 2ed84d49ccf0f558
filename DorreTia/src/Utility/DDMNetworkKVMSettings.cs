namespace DorreTia.Utility
{
    /// <summary>
    /// The network KVM's settings, kept as JSON in "DDMNetworkKVMSettings.json" under
    /// ProgramDataHandler.UserProfilePth. Each read goes to the file, each change is saved at once.
    /// The ports are kept as the text the command line gives; their defaults are the ports peers
    /// use (those of the logon-screen program's settings).
    /// </summary>
    public static class DDMNetworkKVMSettings
    {
        private class Settings
        {
            /// <summary>
            /// The network KVM feature is there; nothing starts without it. No line of the first
            /// commit (installer, ddm.ini, command line) writes it, so it is off unless stored on;
            /// NetworkKVMDisable switches the feature off.
            /// </summary>
            public bool NetworkKVMEnable { get; set; }
            /// <summary>The feature is switched off.</summary>
            public bool NetworkKVMDisable { get; set; }
            /// <summary>The network KVM is held while the USB KVM is in use.</summary>
            public bool NetworkKVMSuspendForUSBKVM { get; set; }
            /// <summary>The "add PC" hint is still to be shown; the first click clears it.</summary>
            public bool NetworkKVMHintShowed { get; set; } = true;
            public string NetworkKVMAutoConnect { get; set; } = "on";
            public string NetworkKVMContentTransfer { get; set; } = "on";
            public string NetworkKVMPort { get; set; } = "5567";
            public string NetworkKVMOutgoingPort { get; set; } = "5566";
            public string ContentTransferPort { get; set; } = "5568";
            /// <summary>When the user's pairing keys expire; empty when unknown.</summary>
            public string AuthenticationKeyExpiryDate { get; set; } = "";
            /// <summary>This PC's ids in the network KVM's clusters, made once.</summary>
            public string LocalClientId { get; set; } = "";
            public string LocalSystemClientId { get; set; } = "";
            public bool NetworkWizardRuned { get; set; }
            /// <summary>1: single display (PbP), 2: multiple displays.</summary>
            public int SetupType { get; set; }
            /// <summary>The recent clusters, as the network KVM writes them (JSON).</summary>
            public string RecentClusters { get; set; } = "";
            /// <summary>The network the "add PC" scan looks on (its interface id); empty: the first.</summary>
            public string ScanInterfaceId { get; set; } = "";
        }

        private const string FileName = "DDMNetworkKVMSettings.json";
        private static readonly object _lock = new object();

        public static string NetworkKVMPort => Read(s => s.NetworkKVMPort);
        public static string NetworkKVMOutgoingPort => Read(s => s.NetworkKVMOutgoingPort);
        public static string ContentTransferPort => Read(s => s.ContentTransferPort);

        public static string AuthenticationKeyExpiryDate => Read(s => s.AuthenticationKeyExpiryDate);
        public static string RecentClusters => Read(s => s.RecentClusters);
        public static string NetworkKVMAutoConnect => Read(s => s.NetworkKVMAutoConnect);
        public static string NetworkKVMContentTransfer => Read(s => s.NetworkKVMContentTransfer);
        public static bool NetworkWizardRuned => Read(s => s.NetworkWizardRuned);
        public static int SetupType => Read(s => s.SetupType);
        public static string ScanInterfaceId => Read(s => s.ScanInterfaceId);

        /// <summary>A new id (a GUID) is made and kept the first time.</summary>
        public static string LocalClientId => ReadId(s => s.LocalClientId, (s, id) => s.LocalClientId = id);
        public static string LocalSystemClientId => ReadId(s => s.LocalSystemClientId, (s, id) => s.LocalSystemClientId = id);

        public static void setNetworkKVMPort(string port) => Change(s => s.NetworkKVMPort = port);
        public static void setNetworkKVMOutgoingPort(string port) => Change(s => s.NetworkKVMOutgoingPort = port);
        public static void setContentTransferPort(string port) => Change(s => s.ContentTransferPort = port);
        public static void setNetworkWizardRuned(bool runed) => Change(s => s.NetworkWizardRuned = runed);
        public static void setSetupType(int setupType) => Change(s => s.SetupType = setupType);
        public static void setRecentClusters(string recentClusters) => Change(s => s.RecentClusters = recentClusters);
        public static void setScanInterfaceId(string interfaceId) => Change(s => s.ScanInterfaceId = interfaceId);

        public static bool isNetworkKVMEnable()
        {
            return Read(s => s.NetworkKVMEnable);
        }

        public static bool isNetworkKVMDisable()
        {
            return Read(s => s.NetworkKVMDisable);
        }

        /// <summary>
        /// The network KVM is on: one value for both programs, kept in DDMNetworkUserSettings
        /// (the shared program folder), where the logon-screen program reads it.
        /// </summary>
        public static bool isNetowrkKVMOn()
        {
            return DDMNetworkUserSettings.isNetworkKVMOn();
        }

        public static void setNetworkKVMDisable(bool disable)
        {
            Change(s => s.NetworkKVMDisable = disable);
        }

        public static void setNetowrkKVMOn(bool on)
        {
            DDMNetworkUserSettings.setNetworkKVMOn(on);
        }

        public static void setNetowrkKVMSuspendForUSBKVM(bool suspend)
        {
            Change(s => s.NetworkKVMSuspendForUSBKVM = suspend);
        }

        public static bool isNetworkKVMHintShowed()
        {
            return Read(s => s.NetworkKVMHintShowed);
        }

        public static void setNetworkKVMHintShowed(bool value)
        {
            Change(s => s.NetworkKVMHintShowed = value);
        }

        /// <summary>The command line's On/Off text.</summary>
        public static void setNetworkKVMAutoConnect(string enable)
        {
            Change(s => s.NetworkKVMAutoConnect = enable);
        }

        /// <summary>The command line's On/Off text.</summary>
        public static void setNetworkKVMContentTransfer(string enable)
        {
            Change(s => s.NetworkKVMContentTransfer = enable);
        }

        public static void setAuthenticationKeyExpiryDate(string date)
        {
            Change(s => s.AuthenticationKeyExpiryDate = date);
        }

        private static T Read<T>(Func<Settings, T> get)
        {
            lock (_lock)
                return get(SettingsFile.Load<Settings>(FileName));
        }

        private static string ReadId(Func<Settings, string> get, Action<Settings, string> set)
        {
            lock (_lock)
            {
                Settings settings = SettingsFile.Load<Settings>(FileName);
                if (string.IsNullOrWhiteSpace(get(settings)))
                {
                    set(settings, Guid.NewGuid().ToString());
                    SettingsFile.Save(FileName, settings);
                }
                return get(settings);
            }
        }

        private static void Change(Action<Settings> change)
        {
            lock (_lock)
            {
                Settings settings = SettingsFile.Load<Settings>(FileName);
                change(settings);
                SettingsFile.Save(FileName, settings);
            }
        }
    }
}
