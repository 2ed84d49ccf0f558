using DorreTia.Monitor;

namespace DorreTia.Utility
{
    /// <summary>
    /// The applications' colour presets (auto mode) of the monitor the UI shows: which monitor
    /// that is (its device id and model), kept in step with the UI's choice
    /// (ClassMessageBroker.Publish_SetMonitorIndex). Each monitor's list is kept with its settings
    /// (DDMMonitorSettings, by model and service tag).
    /// </summary>
    public class MonitorAppDataHandler
    {
        private static readonly MonitorAppDataHandler INSTANCE = new MonitorAppDataHandler();

        public static MonitorAppDataHandler GetInstance() => INSTANCE;

        /// <summary>Where the applications' icons are kept (the user's data folder's "AppIcon").</summary>
        public static string Iconpth => Path.Combine(ProgramDataHandler.UserProfilePth, "AppIcon") + Path.DirectorySeparatorChar;

        public string MonitorKey { get; set; } = "";
        public string ModelName { get; set; } = "";

        /// <summary>The lists the UI has shown, by the key it gave each monitor.</summary>
        public Dictionary<string, ColorPreset> ColorPresetInfo { get; set; } = new Dictionary<string, ColorPreset>();

        /// <summary>The stored list of the monitor the UI shows (an empty one when there is none).</summary>
        public ColorPreset GetCurAppDataList()
        {
            DDMSettingParams monitor = MonitorInfo.GetDDMSettingParams(ClassMonitorControllerBase.GetInstance().GetCurrMonitorInfo());
            return new ColorPreset { AppInfos = DDMMonitorSettings.getColorModeApps(monitor.model, monitor.serviceTag) };
        }

        /// <summary>The list the UI shows for the monitor of key.</summary>
        public void UpdateAppDic(string modelName, string key, ColorPreset preset)
        {
            ColorPresetInfo[key ?? ""] = preset;
        }

        /// <summary>Adds the application to the monitor's stored list, in place of an entry of the same path.</summary>
        public void SaveColorMode(string modelName, string serviceTag, string appName, string exeName, string path, int color, int hdrColor)
        {
            DDMMonitorSettings.setColorModeApp(modelName, serviceTag, new AppInfo(appName, exeName, path, color, hdrColor));
        }

        /// <summary>Takes the application (by its path) off the monitor's stored list.</summary>
        public void DeleteColorMode(string modelName, string serviceTag, AppInfo app)
        {
            DDMMonitorSettings.deleteColorModeApp(modelName, serviceTag, app?.Path);
        }
    }
}
