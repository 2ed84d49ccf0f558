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
    /// Where a profile stands in the pages that make it: New (being made), Existed (stored),
    /// Edit, Save and Saved.
    /// </summary>
    public enum profileStatus
    {
        New,
        Existed,
        Edit,
        Save,
        Saved,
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
        public profileStatus currStatus { get; set; }
        /// <summary>The preview image of the layout.</summary>
        public string ImgPath { get; set; } = "";
        /// <summary>"AM" or "PM" as the user chose selTime.</summary>
        public string AMPM { get; set; } = "";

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

        /// <summary>
        /// Keeps the profile with the monitor at monitorIdx: a new one takes the first free ID
        /// (0 to the most profiles less one; false when there is none), a stored one (by its ID)
        /// is replaced. The user's list of profile names follows.
        /// </summary>
        public static bool SaveProfile(int monitorIdx, ClassEAProfileInfo profile)
        {
            MonitorInfo[] infos = ClassMonitorControllerBase.GetInstance().MonitorInfos;
            if (profile == null || infos == null || monitorIdx < 0 || monitorIdx >= infos.Length || infos[monitorIdx] == null)
                return false;
            DDMSettingParams monitor = MonitorInfo.GetDDMSettingParams(infos[monitorIdx]);
            List<ClassEAProfileInfo> profiles = DDMMonitorSettings.getEAProfiles(monitor.model, monitor.serviceTag);
            ClassEAProfileInfo stored = profile.currStatus == profileStatus.New ? null : profiles.Find(p => p.profileID == profile.profileID);
            if (stored == null)
            {
                int id = Enumerable.Range(0, DDMUserSettings.getmaxProfile()).FirstOrDefault(i => !profiles.Exists(p => p.profileID == i), -1);
                if (id < 0)
                    return false;
                profile.profileID = id;
            }
            profile.currStatus = profileStatus.Existed;
            DDMMonitorSettings.setEAProfile(monitor.model, monitor.serviceTag, profile);
            DDMUserSettings.setProfileName(stored?.profileName, profile.profileID, profile.profileName);
            return true;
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

    /// <summary>
    /// What changed in a profile's application list (ClassMessageBroker.Publish_EAMAppListUpdate).
    /// No line of the first commit names a change, so none is listed.
    /// </summary>
    public enum UpdateAppListStatus
    {
    }
}
