using DorreTia.Monitor;

namespace DorreTia.Utility
{
    /// <summary>
    /// When an Easy Memory profile is applied: by hand, or each day at its selTime (the pages
    /// write Auto, the engine's scheduler reads SCHEDULED: one option).
    /// </summary>
    public enum LaunchOption
    {
        Manual,
        Auto,
        SCHEDULED = Auto,
    }

    /// <summary>
    /// An Easy Memory profile of a monitor: a layout (EaLayoutID: a preset 1-49 or a custom
    /// layout's ID, -1 none) and the applications and documents placed in its zones. The profiles
    /// are kept with the monitor's settings (DDMMonitorSettings).
    /// </summary>
    public class ClassEAProfileInfo
    {
        public int profileID { get; set; }
        public string profileName { get; set; } = "";
        public int EaLayoutID { get; set; } = -1;
        public LaunchOption launchOption { get; set; }
        /// <summary>The time of day a scheduled profile is applied.</summary>
        public TimeSpan selTime { get; set; }
        /// <summary>The profile is applied when the program starts with Windows (BasicUI.LaunchDuringPCStartup).</summary>
        public bool bLaunchStartUp { get; set; }
        public List<EasyArrangeAppInfo> AppDocLsit { get; set; } = new List<EasyArrangeAppInfo>();

        /// <summary>
        /// The profiles of the monitor at monitorIdx in the engine's list; empty when there is no
        /// such monitor or it has none.
        /// </summary>
        public static List<ClassEAProfileInfo> GetAllProfiles(int monitorIdx)
        {
            MonitorInfo[] infos = ClassMonitorControllerBase.GetInstance().MonitorInfos;
            if (infos == null || monitorIdx < 0 || monitorIdx >= infos.Length || infos[monitorIdx] == null)
                return new List<ClassEAProfileInfo>();
            DDMSettingParams monitor = MonitorInfo.GetDDMSettingParams(infos[monitorIdx]);
            return DDMMonitorSettings.getEAProfiles(monitor.model, monitor.serviceTag);
        }
    }

    /// <summary>
    /// An application of a profile: what to start (exePath and exeParam, or the store app
    /// AppUserModelID when IsUWP), the document it opens (file, may be empty) and the zone it goes
    /// to (index).
    /// </summary>
    public class EasyArrangeAppInfo
    {
        public int index { get; set; }
        public string file { get; set; } = "";
        public string exePath { get; set; } = "";
        public string processName { get; set; } = "";
        public bool IsUWP { get; set; }
        public string AppUserModelID { get; set; } = "";
        public string Name { get; set; } = "";
        public string exeParam { get; set; } = "";
        /// <summary>exeParam was read from a shortcut.</summary>
        public bool ParamGetFromLnk { get; set; }
    }
}
