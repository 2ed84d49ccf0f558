using System.Text.Json.Serialization;
using static DorreTia.Utility.DisplayConfigStructure;

namespace DorreTia.Utility
{
    /// <summary>
    /// A monitor's settings as an export file holds them (with the monitor's VCP values and its
    /// display configuration, from Version 1.2), and the import's answers kept for a model: its
    /// record under the model with no service tag.
    /// </summary>
    public partial class DDMMonitorSettings
    {
        /// <summary>The export file's format: 1.2 added the display configuration.</summary>
        public const double ExportVersion = 1.2;

        public double Version { get; set; }
        public List<VCP> VCPs { get; set; } = new List<VCP>();
        public MonitorDisplaySettings Display { get; set; } = new MonitorDisplaySettings();

        /// <summary>The import applies a model's file without asking (and with the stored answer).</summary>
        [JsonInclude]
        private bool ApplicationSettingsImportDoNotPrompt { get; set; }
        [JsonInclude]
        private bool ApplicationSettingsImportYes { get; set; }
        /// <summary>The monitor's colour preset follows the application in front (the command line's AutoColorPreset).</summary>
        [JsonInclude]
        private bool AutoColorPreset { get; set; }

        /// <summary>The stored settings of the monitor (the defaults when it has none).</summary>
        public static DDMMonitorSettings getMonitorSettings(string model, string serviceTag)
        {
            DDMMonitorSettings settings = Read(model, serviceTag, m => m);
            settings.Model = model ?? "";
            settings.ServiceTag = serviceTag ?? "";
            return settings;
        }

        /// <summary>The file's settings take the place of the stored ones of its model and service tag.</summary>
        public static bool importMonitorSettings(DDMMonitorSettings settings)
        {
            if (settings == null || string.IsNullOrEmpty(settings.Model))
                return false;
            lock (_lock)
            {
                List<DDMMonitorSettings> monitors = SettingsFile.Load<List<DDMMonitorSettings>>(FileName);
                monitors.RemoveAll(m => m == null || (m.Model == settings.Model && m.ServiceTag == (settings.ServiceTag ?? "")));
                monitors.Add(settings);
                return SettingsFile.Save(FileName, monitors);
            }
        }

        public static bool isApplicationSettingsImportDoNotPrompt(string model)
        {
            return Read(model, "", m => m.ApplicationSettingsImportDoNotPrompt);
        }

        public static bool isApplicationSettingsImportYesOrNo(string model)
        {
            return Read(model, "", m => m.ApplicationSettingsImportYes);
        }

        public static void setApplicationSettingsImportYesOrNo(string model, string serviceTag, bool yes)
        {
            Change(model, serviceTag, m => m.ApplicationSettingsImportYes = yes);
        }

        public static void setAutoColorPreset(string model, string serviceTag, bool on)
        {
            Change(model, serviceTag, m => m.AutoColorPreset = on);
        }

        /// <summary>
        /// After an import: every monitor keeps only the Easy Memory profiles whose ids the file
        /// has, and a profile whose layout is neither a preset (1-49) nor one of the file's custom
        /// layouts has no layout any more.
        /// </summary>
        public static void sortoutLayoutMRUAndProfiles(List<int> layoutIds, List<int> eaProfileIds)
        {
            lock (_lock)
            {
                List<DDMMonitorSettings> monitors = SettingsFile.Load<List<DDMMonitorSettings>>(FileName);
                foreach (DDMMonitorSettings monitor in monitors.Where(m => m?.EAProfiles != null))
                {
                    monitor.EAProfiles.RemoveAll(p => p == null || !(eaProfileIds?.Contains(p.profileID) ?? false));
                    foreach (ClassEAProfileInfo profile in monitor.EAProfiles)
                        if (profile.EaLayoutID > 49 && !(layoutIds?.Contains(profile.EaLayoutID) ?? false))
                            profile.EaLayoutID = -1;
                }
                SettingsFile.Save(FileName, monitors);
            }
        }
    }

    /// <summary>
    /// How Windows shows the monitor: its scale (percent), orientation, mode and whether Windows
    /// HDR is on.
    /// </summary>
    public class MonitorDisplaySettings
    {
        public int scale { get; set; } = 100;
        public DisplayConfigRotation orientation { get; set; } = DisplayConfigRotation.Identity;
        public MonitorDisplayMode devmode { get; set; } = new MonitorDisplayMode();
        public bool SmartHDR { get; set; }
    }

    public class MonitorDisplayMode
    {
        public int dmPelsWidth { get; set; }
        public int dmPelsHeight { get; set; }
        public int dmDisplayFrequency { get; set; }
    }
}
