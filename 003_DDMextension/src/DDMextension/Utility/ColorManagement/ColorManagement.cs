using DDMExtension.Utility;
using DorreTia;
using DorreTia.Monitor;
using DorreTia.Utility;
using Newtonsoft.Json;
using System.Security.Cryptography;

namespace DDMextension.Utility.ColorManagement
{
    /// <summary>
    /// Keeps the monitors' colour profiles installed. The profiles lie in ICC_PROFILE_FOLDER, each
    /// described by an ICC_FILE of the folder's PROFILE_LIST_NAME (name = the monitor's model name,
    /// File = the profile's file, SHA256/MD5 = its hashes as hex); each monitor whose profile
    /// Windows took is kept in the complete list, so it is done once. All of it runs only while
    /// the user allows network data access.
    /// </summary>
    public class ColorManagement
    {
        private const String PROFILE_LIST_NAME = "iccFileList.json";
        private static readonly Object applyLock = new object();

        /// <summary>
        /// The folder of the profiles and of the complete list, under the user's data folder; made
        /// when missing.
        /// </summary>
        public static string ICC_PROFILE_FOLDER => Directory.CreateDirectory(Path.Combine(ProgramDataHandler.UserProfilePth, "ICC")).FullName;

        /// <summary>
        /// The weekly refresh (ClassColorManagementService's worker): every monitor's profile is
        /// installed again. True when it ran over the monitors found, with network data access
        /// allowed: only then is the week done.
        /// </summary>
        public bool OnTimerExpire()
        {
            return ApplyProfiles(true);
        }

        /// <summary>
        /// The monitors are known (or network data access was just allowed): the monitors not yet
        /// in the complete list get their profiles, then the weekly refresh runs when it is due,
        /// off the caller's thread.
        /// </summary>
        public void MonitorDetectFinish()
        {
            Task.Run(() =>
            {
                ApplyProfiles(false);
                DDMextension.BackGroundWorker.ClassColorManagementService.GetInstance()?.RunIfDue();
            });
        }

        private bool ApplyProfiles(bool refresh)
        {
            try
            {
                if (!NetworkAccessHandler.CheckNetworkAvailable())
                    return false;
                lock (applyLock)
                {
                    ICCCompleteList completeList = ClassICCCompleteList.GetInstance();
                    // A list that fails its hash is never rewritten by the list itself; it is
                    // started again.
                    String listFile = Path.Combine(ICC_PROFILE_FOLDER, ICCCompleteList.LIST_FILE_NAME);
                    if (File.Exists(listFile) && !completeList.CheckServiceTagIntegrity())
                        File.Delete(listFile);

                    List<ICC_FILE> profiles = ReadProfileList();
                    MonitorInfo[] infos = MISCEX.GetMonitorInfos() ?? Array.Empty<MonitorInfo>();
                    foreach (MonitorInfo info in infos)
                    {
                        if (info == null || (!refresh && completeList.IsMonitorInCompleteList(info)))
                            continue;
                        ICC_FILE profile = profiles.Find(p => p != null && p.name == info.name && IsProfileIntact(p));
                        if (profile == null)
                            continue;
                        String serviceTag = new EDIDParser().GetServiceTag(info.edid);
                        if (new Generate_ICC.GenICC().ApplyICCProfileToOS(Path.Combine(ICC_PROFILE_FOLDER, profile.File), serviceTag, true))
                            completeList.SaveMonitorToList(info);
                        else
                            completeList.RemoveMonitor(info);
                    }
                    return infos.Length > 0;
                }
            }
            catch (Exception ex)
            {
                Logger.LogLine(LogLevel.ERROR, "[ColorManagement] " + ex);
                return false;
            }
        }

        private static List<ICC_FILE> ReadProfileList()
        {
            String file = Path.Combine(ICC_PROFILE_FOLDER, PROFILE_LIST_NAME);
            return File.Exists(file) ? JsonConvert.DeserializeObject<List<ICC_FILE>>(File.ReadAllText(file)) ?? new List<ICC_FILE>() : new List<ICC_FILE>();
        }

        /// <summary>
        /// The profile's file is there and matches each hash its description gives.
        /// </summary>
        private static bool IsProfileIntact(ICC_FILE profile)
        {
            String file = Path.Combine(ICC_PROFILE_FOLDER, profile.File ?? "");
            if (String.IsNullOrEmpty(profile.File) || !File.Exists(file))
                return false;
            byte[] content = File.ReadAllBytes(file);
            return (String.IsNullOrEmpty(profile.SHA256) || profile.SHA256.Equals(Convert.ToHexString(SHA256.HashData(content)), StringComparison.OrdinalIgnoreCase))
                && (String.IsNullOrEmpty(profile.MD5) || profile.MD5.Equals(Convert.ToHexString(MD5.HashData(content)), StringComparison.OrdinalIgnoreCase));
        }
    }
}
