using System.Text.Json.Serialization;
using DorreTia.Monitor;
using DorreTia.Utility;

namespace DorreTia.UISetting
{
    /// <summary>
    /// The display page's choices for one monitor (by model and service tag), kept as JSON in
    /// "DisplayPageSetting.json" under ProgramDataHandler.UserProfilePth. SavePreference stores them.
    /// </summary>
    public class DisplayPageSetting
    {
        /// <summary>Windows keeps its displays extended (the engine's ALWAYS_PROJECTS_EXTEND).</summary>
        public bool displayAlwaysInExtendMode { get; set; }

        private const string FileName = "DisplayPageSetting.json";
        private static readonly object _lock = new object();
        private string _key = "";

        [JsonConstructor]
        public DisplayPageSetting()
        {
        }

        internal static DisplayPageSetting Load(string key)
        {
            lock (_lock)
            {
                DisplayPageSetting setting = SettingsFile.Load<Dictionary<string, DisplayPageSetting>>(FileName).TryGetValue(key, out DisplayPageSetting stored) && stored != null
                    ? stored : new DisplayPageSetting();
                setting._key = key;
                return setting;
            }
        }

        public void SavePreference()
        {
            lock (_lock)
            {
                Dictionary<string, DisplayPageSetting> stored = SettingsFile.Load<Dictionary<string, DisplayPageSetting>>(FileName);
                stored[_key] = this;
                SettingsFile.Save(FileName, stored);
            }
        }
    }

    public class ClassDisplayPageSetting
    {
        private static readonly ClassDisplayPageSetting INSTANCE = new ClassDisplayPageSetting();

        public static ClassDisplayPageSetting GetInstance() => INSTANCE;

        /// <summary>The stored choices of the monitor (the defaults when it has none).</summary>
        public DisplayPageSetting GetDisplayPageSetting(MonitorInfo info)
        {
            DDMSettingParams monitor = MonitorInfo.GetDDMSettingParams(info);
            return DisplayPageSetting.Load(monitor.model + "_" + monitor.serviceTag);
        }
    }
}
