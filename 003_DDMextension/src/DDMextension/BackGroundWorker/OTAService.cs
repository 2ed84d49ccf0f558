using System.Globalization;
using DorreTia;
using DorreTia.Communication;
using DorreTia.UISetting;
using DorreTia.Utility;

namespace DDMextension.BackGroundWorker
{
    /// <summary>
    /// The update check's files and timing: the software and firmware update lists it keeps under
    /// the user's data folder, and how long after an update prompt the next automatic check
    /// waits (a failed prompt waits for the next daily check).
    /// </summary>
    public static partial class OTAService
    {
        public const string SWJonFile = "OTA_SW.json";
        public const string FWJsonFile = "OTA_FW.json";
        public const int NextCheckIntervalDay = 7;

        /// <summary>The automatic check is on: the Enable of SetAutoCheckUpdate/AutomaticupdateOpt, at start the user's choice unless updates are locked.</summary>
        private static bool autoCheck;
        private static System.Threading.Timer checkTimer;

        /// <summary>A time as the stored next-check time keeps it (US format, as "12/18/2025 1:24:00 PM").</summary>
        public static string Convert2StringUSFormat(DateTime time)
        {
            return time.ToString(CultureInfo.GetCultureInfo("en-US"));
        }

        /// <summary>The engine's start: the automatic check a minute on (the first scan has read the monitors), then daily.</summary>
        public static void Start()
        {
            PersonalizeSetting setting = ClassPersonalizeSetting.GetInstance().GetPersonalizeSetting();
            autoCheck = setting.bAutoCheckUpdate && !setting.BlockUserUpdate;
            checkTimer ??= new System.Threading.Timer(_ => AutoCheck(DateTime.Now), null, TimeSpan.FromMinutes(1), TimeSpan.FromDays(1));
        }

        /// <summary>
        /// When the automatic check is on and the stored next-check time (none: at once) has come,
        /// tells the UI of the offers (UpdateMessage, BasicUI's update toast, which sets the next time).
        /// </summary>
        internal static void AutoCheck(DateTime now)
        {
            if (!autoCheck || DateTime.TryParse(DDMUserSettings.GetOTANextCheckTime(), CultureInfo.GetCultureInfo("en-US"), DateTimeStyles.None, out DateTime next) && next > now)
                return;
            CommunityDataStruct offers = new CommunityDataStruct();
            UpdateList(Logger.version, offers);
            List<UpdateInfo> firmware = ((List<UpdateInfo>)offers.Value["FWUpdateList"]).FindAll(f => f.ToVersion.Length > 0);
            UpdateInfo program = (UpdateInfo)offers.Value["DDMSWUpdateInfo"];
            if (firmware.Count > 0 || program.url.Length > 0)
                Notify(TargetJob.UpdateMessage, ("UpdateAvailable", true), ("FWUpdateList", firmware), ("DDMSWNewest", program.url.Length > 0 ? program.ToVersion : "2.0.0.0"));
        }
    }
}
