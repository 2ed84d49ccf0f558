using System.Text.Json;

namespace DorreTia.Utility
{
    /// <summary>
    /// The user's network KVM settings, kept as JSON in "DDMNetworkUserSettings.json" under
    /// ProgramDataHandler.ProgramDataRootPth, the folder the logon-screen program reads (it runs
    /// for the system, with no user folder of its own). Each read goes to the file, each change
    /// is saved at once.
    /// </summary>
    public static class DDMNetworkUserSettings
    {
        private class Settings
        {
            public List<string> NetworkKVMMonitorList { get; set; } = new List<string>();
            /// <summary>
            /// The network KVM is on (DDMNetworkKVMSettings.isNetowrkKVMOn reads it); DDM's start
            /// writes it off while the feature is disabled.
            /// </summary>
            public bool NetworkKVMOn { get; set; }
        }

        private static readonly object _lock = new object();

        private static string FilePath => Path.Combine(ProgramDataHandler.ProgramDataRootPth, "DDMNetworkUserSettings.json");

        /// <summary>
        /// Model names of the monitors the network KVM supports, as stored; a new list on each
        /// read.
        /// </summary>
        public static List<string> NetworkKVMMonitorList
        {
            get
            {
                lock (_lock)
                    return Load().NetworkKVMMonitorList;
            }
        }

        public static void clearNetworkKVMMonitorList()
        {
            lock (_lock)
            {
                Settings settings = Load();
                settings.NetworkKVMMonitorList.Clear();
                Save(settings);
            }
        }

        public static void addNetworkKVMMonitorList(string modelName)
        {
            lock (_lock)
            {
                Settings settings = Load();
                settings.NetworkKVMMonitorList.Add(modelName);
                Save(settings);
            }
        }

        public static bool isNetworkKVMOn()
        {
            lock (_lock)
                return Load().NetworkKVMOn;
        }

        public static void setNetworkKVMOn(bool on)
        {
            lock (_lock)
            {
                Settings settings = Load();
                settings.NetworkKVMOn = on;
                Save(settings);
            }
        }

        private static Settings Load()
        {
            try
            {
                if (File.Exists(FilePath))
                {
                    Settings settings = JsonSerializer.Deserialize<Settings>(File.ReadAllText(FilePath));
                    if (settings != null)
                    {
                        settings.NetworkKVMMonitorList ??= new List<string>();
                        return settings;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogLine(LogLevel.ERROR, $"[DDMNetworkUserSettings] read {FilePath}: {ex.Message}");
            }
            return new Settings();
        }

        private static void Save(Settings settings)
        {
            try
            {
                Directory.CreateDirectory(ProgramDataHandler.ProgramDataRootPth);
                File.WriteAllText(FilePath, JsonSerializer.Serialize(settings));
            }
            catch (Exception ex)
            {
                Logger.LogLine(LogLevel.ERROR, $"[DDMNetworkUserSettings] write {FilePath}: {ex.Message}");
            }
        }
    }
}
