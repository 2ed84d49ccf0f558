namespace DorreTia.Utility
{
    /// <summary>
    /// The network KVM's settings set by the administrator's command line and read by the
    /// logon-screen program, kept as JSON in "DDMNetworkAppSettings.json" under
    /// ProgramDataHandler.UserProfilePth. Each read goes to the file, each change is saved at once.
    /// </summary>
    public static class DDMNetworkAppSettings
    {
        private class Settings
        {
            public string NetworkKVMPort { get; set; } = "";
            public string NetworkKVMOutgoingPort { get; set; } = "";
            public string ContentTransferPort { get; set; } = "";
            public DateTime AuthenticationKeyExpiryDate { get; set; }
        }

        private const string FileName = "DDMNetworkAppSettings.json";
        private static readonly object _lock = new object();

        /// <summary>
        /// When the machine's pairing keys expire; default(DateTime) when unknown, which has them
        /// renewed.
        /// </summary>
        public static DateTime AuthenticationKeyExpiryDate
        {
            get
            {
                lock (_lock)
                    return SettingsFile.Load<Settings>(FileName).AuthenticationKeyExpiryDate;
            }
        }

        public static void setAuthenticationKeyExpiryDate(DateTime date)
        {
            Change(s => s.AuthenticationKeyExpiryDate = date);
        }

        /// <summary>False when the port could not be saved.</summary>
        public static bool setAppNetworkKVMPort(string port)
        {
            return Change(s => s.NetworkKVMPort = port);
        }

        /// <summary>False when the port could not be saved.</summary>
        public static bool setAppNetworkKVMOutgoingPort(string port)
        {
            return Change(s => s.NetworkKVMOutgoingPort = port);
        }

        /// <summary>False when the port could not be saved.</summary>
        public static bool setAppContentTransferPort(string port)
        {
            return Change(s => s.ContentTransferPort = port);
        }

        private static bool Change(Action<Settings> change)
        {
            lock (_lock)
            {
                Settings settings = SettingsFile.Load<Settings>(FileName);
                change(settings);
                return SettingsFile.Save(FileName, settings);
            }
        }
    }
}
