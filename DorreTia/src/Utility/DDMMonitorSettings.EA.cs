namespace DorreTia.Utility
{
    /// <summary>
    /// When a stored Easy Memory profile is applied, as the profile pages check it for clashes:
    /// by hand or each day at AutoStartTime (ticks of the time of day), and at the PC's start.
    /// </summary>
    public class ProfileSetting
    {
        public int ID { get; set; }
        public bool Auto { get; set; }
        public long? AutoStartTime { get; set; }
        public bool StartUpLaunch { get; set; }
    }

    public partial class DDMMonitorSettings
    {
        /// <summary>Keeps the profile in place of the monitor's profile of the same ID.</summary>
        public static void setEAProfile(string model, string serviceTag, ClassEAProfileInfo profile)
        {
            Change(model, serviceTag, m =>
            {
                m.EAProfiles ??= new List<ClassEAProfileInfo>();
                m.EAProfiles.RemoveAll(p => p == null || p.profileID == profile.profileID);
                m.EAProfiles.Add(profile);
                m.EAProfiles.Sort((a, b) => a.profileID.CompareTo(b.profileID));
            });
        }

        /// <summary>
        /// The launch settings of the monitor's profiles. The profiles are kept by monitor, not by
        /// virtual desktop: virtualDesktopID (the desktop the caller is on) does not split them.
        /// </summary>
        public static List<ProfileSetting> getProfileSettings(string model, string serviceTag, string virtualDesktopID)
        {
            return getEAProfiles(model, serviceTag).Select(p => new ProfileSetting
            {
                ID = p.profileID,
                Auto = p.launchOption == LaunchOption.Auto,
                AutoStartTime = p.selTime.Ticks,
                StartUpLaunch = p.bLaunchStartUp,
            }).ToList();
        }

        /// <summary>
        /// Changes the launch settings of the monitor's stored profile id; false when it has no
        /// such profile or the file could not be written.
        /// </summary>
        public static bool saveProfileSettings(string model, string serviceTag, string virtualDesktopID, int id, bool auto, long startTime, bool startUp)
        {
            lock (_lock)
            {
                List<DDMMonitorSettings> monitors = SettingsFile.Load<List<DDMMonitorSettings>>(FileName);
                ClassEAProfileInfo profile = Find(monitors, model, serviceTag)?.EAProfiles?.Find(p => p != null && p.profileID == id);
                if (profile == null)
                    return false;
                profile.launchOption = auto ? LaunchOption.Auto : LaunchOption.Manual;
                profile.selTime = new TimeSpan(startTime);
                profile.bLaunchStartUp = startUp;
                return SettingsFile.Save(FileName, monitors);
            }
        }
    }
}
