using System.Text.Json.Serialization;

namespace DorreTia.Utility
{
    /// <summary>
    /// The settings of one monitor, keyed by its model and service tag. All monitors are kept as a
    /// JSON list in "DDMMonitorSettings.json" under ProgramDataHandler.UserProfilePth; each read
    /// goes to the file, each change is saved at once. A monitor with no record reads the defaults.
    /// </summary>
    public partial class DDMMonitorSettings
    {
        public string Model { get; set; } = "";
        public string ServiceTag { get; set; } = "";

        [JsonInclude]
        private BriConSchedule BriConSchedule { get; set; }
        [JsonInclude]
        private bool AutoSwitchUSB { get; set; }
        /// <summary>The input ids of the PCs on the monitor's USB KVM.</summary>
        [JsonInclude]
        private List<int> USBKVMPCs { get; set; } = new List<int>();
        /// <summary>The monitor's Easy Memory profiles.</summary>
        [JsonInclude]
        private List<ClassEAProfileInfo> EAProfiles { get; set; } = new List<ClassEAProfileInfo>();

        private const string FileName = "DDMMonitorSettings.json";
        private static readonly object _lock = new object();

        /// <summary>
        /// The stored schedule, or the default one (off, both profiles at 12:00 AM) when the
        /// monitor has none.
        /// </summary>
        public static BriConSchedule getBriConSchedule(string model, string serviceTag)
        {
            return Read(model, serviceTag, m => m.BriConSchedule) ?? new BriConSchedule();
        }

        public static void setBriConSchedule(string model, string serviceTag, BriConSchedule schedule)
        {
            Change(model, serviceTag, m => m.BriConSchedule = schedule);
        }

        public static bool isAutoSwitchUSB(string model, string serviceTag)
        {
            return Read(model, serviceTag, m => m.AutoSwitchUSB);
        }

        public static List<int> getUSBKVMPCs(string model, string serviceTag)
        {
            return Read(model, serviceTag, m => m.USBKVMPCs) ?? new List<int>();
        }

        public static void setUSBKVMPCs(string model, string serviceTag, List<int> inputs)
        {
            Change(model, serviceTag, m => m.USBKVMPCs = inputs);
        }

        public static List<ClassEAProfileInfo> getEAProfiles(string model, string serviceTag)
        {
            return Read(model, serviceTag, m => m.EAProfiles) ?? new List<ClassEAProfileInfo>();
        }

        private static T Read<T>(string model, string serviceTag, Func<DDMMonitorSettings, T> get)
        {
            lock (_lock)
            {
                DDMMonitorSettings monitor = Find(SettingsFile.Load<List<DDMMonitorSettings>>(FileName), model, serviceTag);
                return get(monitor ?? new DDMMonitorSettings());
            }
        }

        private static void Change(string model, string serviceTag, Action<DDMMonitorSettings> change)
        {
            lock (_lock)
            {
                List<DDMMonitorSettings> monitors = SettingsFile.Load<List<DDMMonitorSettings>>(FileName);
                DDMMonitorSettings monitor = Find(monitors, model, serviceTag);
                if (monitor == null)
                {
                    monitor = new DDMMonitorSettings { Model = model ?? "", ServiceTag = serviceTag ?? "" };
                    monitors.Add(monitor);
                }
                change(monitor);
                SettingsFile.Save(FileName, monitors);
            }
        }

        private static DDMMonitorSettings Find(List<DDMMonitorSettings> monitors, string model, string serviceTag)
        {
            return monitors.Find(m => m != null && m.Model == (model ?? "") && m.ServiceTag == (serviceTag ?? ""));
        }
    }
}
