using DorreTia.Monitor;
using DorreTia.Utility;

namespace DorreTia.UISetting
{
    /// <summary>
    /// Hands out each monitor's hotkey settings, kept per model and service tag as JSON in
    /// "HotkeySetting.json" under ProgramDataHandler.UserProfilePth.
    /// </summary>
    public class ClassHotkeySetting
    {
        private const string FileName = "HotkeySetting.json";
        private static readonly object _lock = new object();
        private static ClassHotkeySetting INSTANCE;

        public static ClassHotkeySetting GetInstance()
        {
            lock (_lock)
                return INSTANCE ??= new ClassHotkeySetting();
        }

        /// <summary>
        /// The monitor's stored settings, read from the file on each call; the defaults when none
        /// are stored, and null when there is no monitor.
        /// </summary>
        public HotkeySetting GetHotkeySetting(MonitorInfo info)
        {
            if (info == null)
                return null;
            DDMSettingParams param = MonitorInfo.GetDDMSettingParams(info);
            lock (_lock)
            {
                Dictionary<string, HotkeySetting> monitors = SettingsFile.Load<Dictionary<string, HotkeySetting>>(FileName);
                HotkeySetting setting = monitors.TryGetValue(param.model + "_" + param.serviceTag, out HotkeySetting stored) && stored != null
                    ? stored
                    : new HotkeySetting();
                setting.Key = param.model + "_" + param.serviceTag;
                return setting;
            }
        }

        internal void Save(HotkeySetting setting)
        {
            lock (_lock)
            {
                Dictionary<string, HotkeySetting> monitors = SettingsFile.Load<Dictionary<string, HotkeySetting>>(FileName);
                monitors[setting.Key] = setting;
                SettingsFile.Save(FileName, monitors);
            }
        }
    }

    /// <summary>
    /// A monitor's hotkey settings.
    /// </summary>
    public partial class HotkeySetting
    {
        /// <summary>Per input hotkey, the id of the input it switches to.</summary>
        public List<int> inputIDHotkey { get; set; } = new List<int>();
    }
}
