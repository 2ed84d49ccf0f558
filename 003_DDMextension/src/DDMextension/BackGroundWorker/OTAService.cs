using System.Globalization;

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

        /// <summary>A time as the stored next-check time keeps it (US format, as "12/18/2025 1:24:00 PM").</summary>
        public static string Convert2StringUSFormat(DateTime time)
        {
            return time.ToString(CultureInfo.GetCultureInfo("en-US"));
        }
    }
}
